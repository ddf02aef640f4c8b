/*
 * Renders a list of academic standing policies by placing one generic CrudItemList component,
 * typed with the list and edit models, and handing it the injected service as its EntityService
 * parameter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.Academics.Components.AcademicStandingPolicies
{
    public class AcademicStandingPolicyList : ComponentBase
    {
        [Inject] private IAcademicStandingPoliciesService _service { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The sequence numbers 0 and 1 are fixed literals so that Blazor's render-tree diffing
            // can match this frame across renders.
            __builder.OpenComponent<CrudItemList<AcademicStandingPolicyListModel, AcademicStandingPolicyEditModel>>(0);
            __builder.AddComponentParameter(1, "EntityService", _service);
            __builder.CloseComponent();
        }
    }
}
