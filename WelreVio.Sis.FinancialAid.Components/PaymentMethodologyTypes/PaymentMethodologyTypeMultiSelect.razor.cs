/*
 * Code-behind for a multi-select of payment methodology types. The full list is fetched once from
 * the service at initialization, and the bound SelectedValues list is reported back to the parent
 * through SelectedValuesChanged.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelreVio.Sis.FinancialAid.Components.PaymentMethodologyTypes;
public partial class PaymentMethodologyTypeMultiSelect
{

    [Parameter]
    public EventCallback<List<int>> SelectedValuesChanged { get; set; }

    [Parameter]
    public string? Id { get; set; }

    [Parameter]
    public List<int> SelectedValues { get; set; } = new List<int>();

    [Inject] private IPaymentMethodologyTypesService _service { get; set; } = null!;

    private List<PaymentMethodologyTypeListModel> Data { get; set; } = new List<PaymentMethodologyTypeListModel> { };

    protected override async Task OnInitializedAsync()
    {

        await base.OnInitializedAsync();
        // Unlike the grade level multi-select, no filter is applied here, so every item the
        // service returns becomes an option.
        Data = await _service.GetListAsync();
    }

    private async Task HandleSelectedValuesChanged()
    {
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
    }
}
