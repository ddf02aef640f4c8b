/*
 * Feeds a multi-select with academic calendar types fetched once at initialization, and passes the
 * selected id list back to the parent through SelectedValuesChanged.
 */
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.FinancialAid.Components.AcademicCalendarTypes;

public partial class AcademicCalendarTypeMultiSelect
{
    [Inject] private IAcademicCalendarTypesService _service { get; set; } = default!;

    /// <summary>
    /// Defaults to an empty list, so the handler sends a list rather than null unless the parent
    /// binds null.
    /// </summary>
    [Parameter]
    public List<int> SelectedValues { get; set; } = new();

    [Parameter]
    public EventCallback<List<int>> SelectedValuesChanged { get; set; }

    [Parameter]
    public string Id { get; set; } = default!;

    private List<AcademicCalendarTypeListModel> Data { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Data = await _service.GetListAsync();
    }

    private async Task HandleSelectedValuesChanged()
    {
        // The handler takes no argument and forwards whatever SelectedValues holds when it is
        // called, so that list must already be updated. The same list instance goes to the parent,
        // not a copy.
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
    }
}
