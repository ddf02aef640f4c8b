/*
 * Lists features by rendering the shared CrudItemList with the injected feature service, using
 * FeatureModel for both type arguments.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;

namespace WelreVio.Sis.Facilities.Components.Features
{
    public class FeatureList : ComponentBase
    {
        [Inject] private IFeaturesService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Holds no state of its own; all listing behavior comes from CrudItemList working
            // against _service.
            builder.OpenComponent<CrudItemList<FeatureModel, FeatureModel>>(0);
            builder.AddAttribute(1, "EntityService", _service);
            builder.CloseComponent();
        }
    }
}
