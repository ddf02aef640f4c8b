/*
 * Code-behind for a selector of payment methodology types. It loads the option list once from the
 * injected service when the component initializes. It keeps a nullable selected id in two-way
 * binding with the parent through SelectedValue and SelectedValueChanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.FinancialAid.Components.PaymentMethodologyTypes;

public partial class PaymentMethodologyTypeComboBox
{
    [Inject] IPaymentMethodologyTypesService _service { get; set; } = default!;

    [Parameter] public int? SelectedValue { get; set; }
    [Parameter] public EventCallback<int?> SelectedValueChanged { get; set; }

    [Parameter] public string? Id { get; set; }

    /// <summary>
    /// Starts as an empty list so that any render before the load finishes sees no items instead of
    /// null.
    /// </summary>
    private List<PaymentMethodologyTypeListModel> Data { get; set; } = new List<PaymentMethodologyTypeListModel>();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Data = await _service.GetListAsync();
    }

    /// <summary>
    /// Stores the id locally before raising the callback, so the component's own value matches what
    /// the parent receives. A null id is passed on unchanged.
    /// </summary>
    private async Task HandleValueChanged(int? id)
    {
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
