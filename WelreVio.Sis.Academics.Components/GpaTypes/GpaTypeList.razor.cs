/*
 * Renders a list of GPA types by placing the shared generic CRUD list component, typed for the GPA
 * type list and edit models, and passing it the injected GPA type service as its entity service.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.Academics.Components.GpaTypes;

public class GpaTypeList : ComponentBase
{
    [Inject]
    private IGpaTypesService _service { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CrudItemList<GpaTypeListModel, GpaTypeEditModel>>(0);
        // If the injected service does not implement that CRUD interface, this explicit cast
        // throws when the component renders.
        __builder.AddComponentParameter(1, "EntityService", (global::WelreVio.Sis.WebApp.Shared.Services.ICrudService<WelreVio.Sis.WebApp.Shared.Models.Academics.GpaTypeListModel, WelreVio.Sis.WebApp.Shared.Models.Academics.GpaTypeEditModel>)(_service));
        __builder.CloseComponent();
    }
}
