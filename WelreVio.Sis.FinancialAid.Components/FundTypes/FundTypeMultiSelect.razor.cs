/*
 * Code-behind for a multi-select of fund types. It loads all types once at initialization and
 * reports the bound SelectedValues list back to the parent through SelectedValuesChanged.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelreVio.Sis.FinancialAid.Components.FundTypes;
public partial class FundTypeMultiSelect
{

    [Parameter]
    public EventCallback<List<int>> SelectedValuesChanged { get; set; }

    [Parameter]
    public string? Id { get; set; }

    [Parameter]
    public List<int> SelectedValues { get; set; } = new List<int>();

    [Inject] private IFundTypesService _service { get; set; } = null!;

    private List<FundTypeListModel> Data { get; set; } = new List<FundTypeListModel> { };

    protected override async Task OnInitializedAsync()
    {

        await base.OnInitializedAsync();
        Data = await _service.GetListAsync();
    }

    /// <summary>
    /// This takes no argument and passes on SelectedValues as it stands, so the list must already
    /// hold the new selection when this runs.
    /// </summary>
    private async Task HandleSelectedValuesChanged()
    {
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
    }
}
