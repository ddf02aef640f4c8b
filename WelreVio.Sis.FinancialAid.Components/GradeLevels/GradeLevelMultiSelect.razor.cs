/*
 * Code-behind for a multi-select of grade levels. It loads options once at initialization and
 * hands the bound SelectedValues list back through SelectedValuesChanged.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelreVio.Sis.FinancialAid.Components.GradeLevels;
public partial class GradeLevelMultiSelect
{

    [Parameter]
    public EventCallback<List<int>> SelectedValuesChanged { get; set; }

    [Parameter]
    public string? Id { get; set; }

    [Parameter]
    public List<int> SelectedValues { get; set; } = new List<int>();

    [Inject] private IGradeLevelsService _service { get; set; } = null!;

    private List<GradeLevelListModel> Data { get; set; } = new List<GradeLevelListModel> { };

    protected override async Task OnInitializedAsync()
    {

        await base.OnInitializedAsync();
        List<GradeLevelListModel> l = await _service.GetListAsync();
        // Keeps active grade levels plus any inactive ones that are already selected, so an
        // existing selection still displays. For example, if inactive level 5 is in
        // SelectedValues, level 5 stays in Data.
        Data = l.Where(w => w.IsActive || SelectedValues.Any(i => i == w.Id)).ToList();
    }

    private async Task HandleSelectedValuesChanged()
    {
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
    }
}
