/*
 * Lists capacity types by rendering the shared CrudItemList with the injected capacity type
 * service.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;

namespace WelreVio.Sis.Facilities.Components.CapacityTypes
{
    public class CapacityTypeList : ComponentBase
    {
        [Inject] private ICapacityTypesService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Both type arguments are CapacityTypeModel, the same model the details page edits.
            builder.OpenComponent<CrudItemList<CapacityTypeModel, CapacityTypeModel>>(0);
            builder.AddAttribute(1, "EntityService", _service);
            builder.CloseComponent();
        }
    }
}
