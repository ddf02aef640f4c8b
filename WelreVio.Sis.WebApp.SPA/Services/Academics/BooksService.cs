/*
 * Book service with separate list and edit models and no calls beyond the inherited CRUD ones.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;
public class BooksService : CrudServiceBase<BookListModel, BookEditModel>, IBooksService
{
    public BooksService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
}
