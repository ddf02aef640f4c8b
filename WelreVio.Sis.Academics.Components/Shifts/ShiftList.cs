/*
 * Lists shifts by rendering the shared CrudItemList with ShiftModel as both type arguments and the
 * injected shifts service as its data source; no HideCode is passed, so the list's own default
 * applies.
 */
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.Academics.Components.Shifts
{
    using WelreVio.Sis.WebApp.Shared.BasePages;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using Microsoft.AspNetCore.Components.Rendering;

    public class ShiftList : ComponentBase
    {
        [Inject]
        IShiftsService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<ShiftModel, ShiftModel>>(0);
            // Throws InvalidCastException if the service does not implement this interface.
            builder.AddComponentParameter(1, "EntityService", (ICrudService<ShiftModel, ShiftModel>)_service);
            builder.CloseComponent();
        }
    }
}
