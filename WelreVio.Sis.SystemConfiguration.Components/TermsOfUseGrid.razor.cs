/*
 * Renders the terms-of-use list by passing the injected service to the generic CrudItemList as its
 * list and detail CRUD service, with HideCode set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    public class TermsOfUseList : ComponentBase
    {
        [Inject]
        private ITermsOfUseService _service { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<TermOfUseListModel, TermOfUseDetailModel>>(0);
            builder.AddComponentParameter(1, "HideCode", true);
            // This explicit cast succeeds only if the service instance implements ICrudService for
            // these two models; otherwise it throws InvalidCastException during rendering.
            builder.AddComponentParameter(2, "EntityService", (ICrudService<TermOfUseListModel, TermOfUseDetailModel>)_service);
            builder.CloseComponent();
        }
    }
}
