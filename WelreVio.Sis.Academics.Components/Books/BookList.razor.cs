/*
 * Shows the book list through the shared CrudItemList, giving it the books service, Price as an
 * extra column and HideCode set to true.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Reflection;

namespace WelreVio.Sis.Academics.Components.Books;

public class BookList : ComponentBase
{
    [Inject]
    private IBooksService _service { get; set; }

    /// <summary>
    /// The column is looked up by its property name, so if BookListModel loses or renames Price,
    /// GetProperty returns null and the list gets a null entry.
    /// </summary>
    public List<PropertyInfo> AdditionalColNames = new List<PropertyInfo>()
    {
        typeof(BookListModel).GetProperty("Price"),
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CrudItemList<BookListModel, BookEditModel>>(0);
        builder.AddComponentParameter(1, "AdditionalColumns", AdditionalColNames);
        builder.AddComponentParameter(2, "HideCode", true);
        builder.AddComponentParameter(3, "EntityService", _service);
        builder.CloseComponent();
    }
}
