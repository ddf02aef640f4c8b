/*
 * On initialization, loads integration preferences once and stores whether one specific
 * integration is enabled, alongside injected calendar and localization services.
 */
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.FinancialAid.Components.AcademicCalendars;

public partial class AcademicCalendarList
{
    private bool _useDja { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var integration = await _integrationService.GetIntegrationPreferencesAsync(3);
        // True only when some preference has exactly this case-sensitive code and is enabled; an
        // empty list or a disabled match leaves it false.
        _useDja = integration.IntegrationPreferences.Any(w => w.Code == "studentfirstfa" && w.IsEnabled);
    }

    [Inject]
    IIntegrationSectionsService _integrationService { get; set; }

    [Inject]
    IAcademicCalendarsService _service { get; set; }

    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; }
}
