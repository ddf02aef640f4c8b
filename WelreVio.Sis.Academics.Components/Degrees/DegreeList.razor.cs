/*
 * Shows the degree list by handing the injected degrees service to the shared CrudItemList
 * component, typed with the list and edit models.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.Academics.Components.Degrees
{
    public class DegreeList : ComponentBase
    {
        [Inject] private IDegreesService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The component draws no markup of its own, and all list behavior lives in
            // CrudItemList.
            builder.OpenComponent<CrudItemList<DegreeListModel, DegreeEditModel>>(0);
            builder.AddAttribute(1, "EntityService", _service);
            builder.CloseComponent();
        }
    }
}
