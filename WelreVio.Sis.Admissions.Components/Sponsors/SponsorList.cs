/*
 * Renders the sponsor list by handing all work to the generic CrudItemList component, with the
 * injected sponsors service as its data source and the code column hidden.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.Admissions.Components.Sponsors;

public class SponsorList : ComponentBase
{
    [Inject] private ISponsorsService _service { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Fixed literal sequence numbers let Blazor's diff match these frames across renders.
        builder.OpenComponent<CrudItemList<SponsorListModel, SponsorEditModel>>(0);
        builder.AddComponentParameter(1, "HideCode", true);
        // The cast throws InvalidCastException at render if the injected service lacks
        // ICrudService.
        builder.AddComponentParameter(2, "EntityService", (ICrudService<SponsorListModel, SponsorEditModel>)_service);
        builder.CloseComponent();
    }
}
