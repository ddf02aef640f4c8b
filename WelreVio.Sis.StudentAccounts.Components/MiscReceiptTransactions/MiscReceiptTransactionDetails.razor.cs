/*
 * Loads one miscellaneous receipt transaction by the route id for display and editing, then saves
 * it back or leaves the page. Initialization reads the user's admin flag, fetches the entity and
 * keeps only the transaction types that are charges flagged for miscellaneous receipts. Saving
 * hands the edited entity to the service and lets the cascaded notifier judge the response; the
 * page navigates up one level only when that check passes.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.StudentAccounts.Components.MiscReceiptTransactions
{
    [Route("/studentaccounts/misccash/{id:int}")]
    public partial class MiscReceiptTransactionDetails : ComponentBase
    {
        [Inject]
        private ITransactionTypesService _transactionTypesService { get; set; }

        [Inject]
        private IUserProfileService _userProfileService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private ITransactionDescriptionsService _transactionDescriptionsService { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Starts as an empty list so the markup can render before initialization finishes loading
        /// the types.
        /// </summary>
        private List<TransactionTypeListModel> _chargeTypes { get; set; } = new List<TransactionTypeListModel>();

        [Inject]
        private IMiscReceiptTransactionsService _miscreceipttransactionService { get; set; }

        [Parameter]
        public int id { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        private int _detailId { get; set; }
        /// <summary>
        /// Starts as a blank model so the first render, which can happen before the fetch
        /// completes, has no null entity to bind.
        /// </summary>
        private MiscReceiptTransactionEditModel _entity { get; set; } = new MiscReceiptTransactionEditModel();

        [Inject]
        private NavigationManager _navigationManager { get; set; }
        private bool _userIsAdmin { get; set; }
        private TelerikForm _form { get; set; } = new TelerikForm();

        private bool _showItemDetail { get; set; }

        private bool _useStandardDescription { get; set; }
        private int _selectedDetailId { get; set; }

        private void OnClear()
        {
            // Leaves without calling SaveAsync, so any edits made to the entity are not sent.
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync()
        {
            var profile = await _userProfileService.GetProfileAsync();
            _userIsAdmin = profile.IsSystemAdministrator;

            _entity = await _miscreceipttransactionService.GetAsync(id);

            var transactionTypes = await _transactionTypesService.GetListAsync();
            // The comparison is exact and case-sensitive: a type with "P", or with "c", is
            // excluded even when UseForMiscReceipts is true.
            _chargeTypes = transactionTypes.Where(x => x.ChargeOrPayment == "C" && x.UseForMiscReceipts).ToList();
        }

        private async Task SaveItem()
        {
            var response = await _miscreceipttransactionService.SaveAsync(_entity);
            // When the notifier rejects the response, the page stays open with the user's edits
            // intact.
            var result = await notifier.IsOkResponse(response);
            if (result)
            {
                _navigationManager.NavigateUpOneLevel();
            }
        }

        private async Task OnTransactionTypeChange(object value)
        {
            // The unboxing cast throws InvalidCastException unless the value is a boxed int.
            var transactionTypeId = (int)value;

            await _transactionDescriptionsService.GetListByTransactionTypeAsync(transactionTypeId);
        }
    }
}
