/*
 * Lists SAP statuses by handing the injected service to the shared CrudItemList. The same
 * SapStatusModel serves as both the row and the edit type.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.Academics.Components.SapStatuses;

public class SapStatusList : ComponentBase
{
    [Inject]
    ISapStatusesService _service { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CrudItemList<SapStatusModel, SapStatusModel>>(0);
        // The explicit cast throws at render if the service does not implement this ICrudService
        // shape.
        builder.AddComponentParameter(1, "EntityService",
            (ICrudService<SapStatusModel, SapStatusModel>)_service);
        builder.CloseComponent();
    }
}
