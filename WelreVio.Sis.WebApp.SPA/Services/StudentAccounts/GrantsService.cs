/*
 * Grant CRUD comes entirely from CrudServiceBase, with GrantModel serving as both the list model
 * and the edit model.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class GrantsService : CrudServiceBase<GrantModel, GrantModel>, IGrantsService
    {
        public GrantsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
        }
    }
}
