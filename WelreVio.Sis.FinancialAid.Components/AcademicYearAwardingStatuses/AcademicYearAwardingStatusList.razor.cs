/*
 * Gives the awarding status list component an injected awarding statuses service and nothing else.
 * No loading, state or handlers are declared in this part of the partial class.
 */
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Components;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.BasePages;


namespace WelreVio.Sis.FinancialAid.Components.AcademicYearAwardingStatuses;

public partial class AcademicYearAwardingStatusList
{
    [Inject] private IAcademicYearAwardingStatusesService _service { get; set; } = default!;

}
