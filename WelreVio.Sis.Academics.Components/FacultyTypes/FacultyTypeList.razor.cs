/*
 * Shows the faculty type list by passing the injected faculty types service to the generic
 * CrudItemList, which does the listing with the list and edit models.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;


namespace WelreVio.Sis.Academics.Components.FacultyTypes;

public class FacultyTypeList : ComponentBase
{

    [Inject] private IFacultyTypesService _service { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CrudItemList<FacultyTypeListModel, FacultyTypeEditModel>>(0);
        // The explicit cast needs the service to implement ICrudService for these two models;
        // otherwise rendering throws InvalidCastException.
        builder.AddAttribute(1, "EntityService", (ICrudService<FacultyTypeListModel, FacultyTypeEditModel>)_service);
        builder.CloseComponent();
    }
}
