/*
 * Shows financial-aid transaction types in a combo box with a two-way bound id. The list loads
 * once at initialization, and each selection updates SelectedValue and notifies the parent through
 * SelectedValueChanged.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelreVio.Sis.FinancialAid.Components.StudentAccounts
{
    public partial class TransactionCodeComboBox : ComponentBase
    {
        [Inject]
        ITransactionTypesService _service { get; set; }
        List<TransactionTypeListModel> Data { get; set; } = new();

        [Parameter]
        public int SelectedValue { get; set; }

        [Parameter]
        public EventCallback<int> SelectedValueChanged { get; set; }
        [Parameter]
        public string Id { get; set; }

        protected async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // The current SelectedValue is passed to the service only here, so a later change to
            // that parameter does not reload the list.
            List<TransactionTypeListModel> list = await _service.GetListAsync(true, SelectedValue);
            // Only entries with IsFinancialAid set are kept, so other types returned by the
            // service are never offered.
            Data = list.Where(t => t.IsFinancialAid).ToList();

        }
        private async Task HandleValueChanged(int id)
        {
            SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
