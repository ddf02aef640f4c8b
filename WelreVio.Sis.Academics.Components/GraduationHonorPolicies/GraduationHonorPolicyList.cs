/*
 * Renders a graduation honor policy list by placing one generic CrudItemList component, typed to
 * the list and edit models, and giving it the injected service as its data source.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.Academics.Components.GraduationHonorPolicies
{
    public class GraduationHonorPolicyList : ComponentBase
    {
        /// <summary>
        /// Blazor sets this property before the first render, so BuildRenderTree can use it.
        /// </summary>
        [Inject]
        private IGraduationHonorPoliciesService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers stay fixed literals because Blazor's render diffing matches frames
            // by them.
            builder.OpenComponent<CrudItemList<GraduationHonorPolicyListModel, GraduationHonorPolicyEditModel>>(0);
            // The cast throws InvalidCastException at render if the service doesn't implement this
            // ICrudService.
            builder.AddComponentParameter(1, "EntityService", (ICrudService<GraduationHonorPolicyListModel, GraduationHonorPolicyEditModel>)_service);
            builder.CloseComponent();
        }
    }
}
