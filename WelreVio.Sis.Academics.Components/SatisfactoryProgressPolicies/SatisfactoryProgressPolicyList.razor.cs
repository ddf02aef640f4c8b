/*
 * Lists satisfactory progress policies through the shared CrudItemList. The list uses a separate
 * model for rows and another for editing, and the injected service supplies the data.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.Academics.Components.SatisfactoryProgressPolicies;

public class SatisfactoryProgressPolicyList : ComponentBase
{
    [Inject]
    ISatisfactoryProgressPoliciesService _service { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CrudItemList<SatisfactoryProgressPolicyListModel, SatisfactoryProgressPolicyEditModel>>(0);
        // The explicit cast requires the service to implement ICrudService with exactly these two
        // model types, or rendering throws.
        builder.AddComponentParameter(1, "EntityService",
            (ICrudService<SatisfactoryProgressPolicyListModel, SatisfactoryProgressPolicyEditModel>)_service);
        builder.CloseComponent();
    }
}
