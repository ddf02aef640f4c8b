/*
 * Injects the statuses service into the status list component; no other logic is defined here.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.SystemConfiguration.Components.Statuses;

public partial class StatusList
{
    [Inject]
    private IStatusesService _service { get; set; }
}
