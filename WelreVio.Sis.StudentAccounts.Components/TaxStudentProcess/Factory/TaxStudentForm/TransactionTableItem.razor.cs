#nullable enable
using System;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentForm
{
    public partial class TransactionTableItem
    {
        /// <summary>
        /// IN: The ID of the Student for which is transactions will be displayed.
        /// </summary>
        [Parameter] public int StudentId { get; set; }
        /// <summary>
        /// IN: Transactions "as of" date. The uses are shown all transactions up to a specific date.
        /// </summary>
        [Parameter] public DateTime CutoffDate { get; set; } = DateTime.UtcNow;
        /// <summary>
        /// TELERIK: Data of the grid.
        /// </summary>
        AccountTransactionModel[] _data = new AccountTransactionModel[0];
        /// <summary>
        /// CASCADE: The notification component to be used for notifying for errors etc.
        /// </summary>
        [CascadingParameter]
        public WelreVio.Web.Shared.Framework.NotificationComponent? notifier { get; set; }
        /// <summary>
        /// CONTROL: Preview transactions of the student.
        /// </summary>
        bool IsTransactionsPreviewEnabled { get; set; }


        /// <summary>
        /// Runs on every parameter change, so a new StudentId or CutoffDate triggers a reload.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await RefreshData();
        }
    
        /// <summary>
        /// Replaces _data with the ledger rows dated on or before CutoffDate. On failure the error
        /// is shown and the previous rows stay in _data, then the grid is rebound either way.
        /// </summary>
        public async Task RefreshData()
        {
            // Get the student data
            try
            {
                using (var client = _httpClientFactory.CreateClient("StudentAccountsAPI"))
                {
                    _data = await client.GetFromJsonAsync<AccountTransactionModel[]>($"Students/{StudentId}/AccountLedger/Transactions");
                    // The filter is applied client side after fetching the full ledger, so the API
                    // call carries no date. The comparison is inclusive, so rows stamped exactly
                    // at CutoffDate are kept.
                    _data = _data.Where(x => x.TransactionDate <= CutoffDate).ToArray();
                }
            }
            catch
            {
                notifier.ShowError(_loc["AN_ERROR_OCCURED_WHILE_LOADING_THE_DATA"]);
            }
            // Rebind makes the grid re-read _data, which is reassigned to a new array rather than
            // changed in place.
            gridRef?.Rebind();
            StateHasChanged();
        }

        TelerikGrid<AccountTransactionModel> gridRef { get; set; }  = new TelerikGrid<AccountTransactionModel>();
    }
}
