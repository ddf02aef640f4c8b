/*
 * Code-behind for a single-choice fund type picker bound through SelectedValue and
 * SelectedValueChanged. Options are fetched once from the injected service at initialization, and
 * each pick updates the local value before notifying the parent.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelreVio.Sis.FinancialAid.Components.FundTypes;
public partial class FundTypeComboBox
{
    [Parameter]
    public int SelectedValue { get; set; }

    [Parameter]
    public EventCallback<int> SelectedValueChanged { get; set; }

    [Parameter]
    public string? Id { get; set; }

    [Inject] private IFundTypesService _service { get; set; } = null!;

    private List<FundTypeListModel> Data { get; set; } = new List<FundTypeListModel> { };

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Data = await _service.GetListAsync();
    }
    /// <summary>
    /// Assigning before invoking keeps this component's own value current even when no parent
    /// handler is bound.
    /// </summary>
    private async Task HandleValueChanged(int id)
    {
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
