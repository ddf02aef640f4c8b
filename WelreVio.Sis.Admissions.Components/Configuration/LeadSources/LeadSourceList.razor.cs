/*
 * Code-behind for the lead source list, holding only the injected lead sources service.
 */
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.Admissions.Components.Configuration.LeadSources
{
    public partial class LeadSourceList
    {
        [Inject]
        private ILeadSourcesService _service { get; set; } = default!;
    }
}
