/*
 * Feeds a multi-select with academic year awarding statuses fetched once at initialization, and
 * hands the selected id list back to the parent through SelectedValuesChanged.
 */
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.FinancialAid.Components.AcademicYearAwardingStatuses;

public partial class AcademicYearAwardingStatusMultiSelect
{
    [Inject] private IAcademicYearAwardingStatusesService _service { get; set; } = default!;

    [Parameter]
    public List<int> SelectedValues { get; set; } = new();

    [Parameter]
    public EventCallback<List<int>> SelectedValuesChanged { get; set; }

    [Parameter]
    public string Id { get; set; } = default!;

    private List<AcademicYearAwardingStatusListModel> Data { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Data = await _service.GetListAsync();
    }

    private async Task HandleSelectedValuesChanged()
    {
        // The handler has no parameter and forwards the current SelectedValues list, so it must
        // run after that list is updated. The parent receives the same list instance, not a copy.
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
    }
}
