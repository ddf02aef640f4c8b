/*
 * Lists undeposited payments for a chosen bank account and date range and posts a selection of
 * them as one bank deposit, with a second view of earlier deposits and their details. Payments
 * come from two services, ledger transactions and miscellaneous receipts, and are merged into one
 * grid model tagged "T" or "M". When the deposit is completed, that tag sends each selected row
 * back into its own typed list on the deposit model. The first bank-account selection drives the
 * undeposited list and the posting, and the second drives the earlier-deposit list and detail
 * lookups.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Button;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Extensions.StudentAccounts;
using Microsoft.JSInterop;

namespace WelreVio.Sis.StudentAccounts.Components.FinancialAid;

[Route("/studentaccounts/postfadisb")]
public partial class PostApprovedDisbursements : ComponentBase
{
    //Inject
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] private IJSRuntime jsRuntime { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject] private IMiscReceiptTransactionsService _miscReceiptTrxService { get; set; } = null!;
    [Inject] private ITransactionsService _transactionsService { get; set; } = null!;
    [Inject] private IBankAccountsService _bankAccountService { get; set; } = null!;

    //Cascade
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }

    /// <summary>
    /// Rebuilt from scratch by RefreshNewDepositsList on every refresh, with ledger rows first and
    /// then receipt rows.
    /// </summary>
    private List<BankDepositTransactionsListModel> _newDepositsData { get; set; }
    /// <summary>
    /// Starts as an empty list so the deposit total is 0 rather than failing when nothing is
    /// selected, and is reset to empty after a successful post.
    /// </summary>
    private IEnumerable<BankDepositTransactionsListModel> _selectedNewDepositsData { get; set; } = new List<BankDepositTransactionsListModel>();
    private IEnumerable<AccountLedgerTransactionModel> _depositDetailsData { get; set; }
    private IEnumerable<BankDepositListModel> _previousDepositsData { get; set; }

    //Combo Data
    private List<BankAccountListModel> _bankAccountsData { get; set; }

    /// <summary>
    /// Used for the undeposited queries and the posted deposit, while the next field is used for
    /// earlier deposits and their details.
    /// </summary>
    private int _firstTabBankAccountId { get; set; }
    private int _secondTabBankAccountId { get; set; }

    private int _selectedItemId { get; set; }
    /// <summary>
    /// Until set, both bounds hold default(DateTime), which is DateTime.MinValue, and that value is
    /// passed to both undeposited queries.
    /// </summary>
    private DateTime _lowDate { get; set; }
    private DateTime _highDate { get; set; }

    private bool _showTransactionDetails { get; set; }

    /// <summary>
    /// Loads bank accounts first so both selections can default to the first account before the two
    /// lists are fetched; with no accounts, both ids stay 0 and the lists are queried with 0.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _bankAccountsData = await _bankAccountService.GetListAsync(true);

        // Guards ElementAt(0), which would throw on an empty list.
        if (_bankAccountsData.Count() > 0)
        {
            _firstTabBankAccountId = _bankAccountsData.ElementAt(0).Id;
            _secondTabBankAccountId = _bankAccountsData.ElementAt(0).Id;
        }

        await RefreshNewDepositsList();
        await RefreshPreviousDepositsList();
    }

    private async Task HandleGetDepositsClick()
    {
        await RefreshNewDepositsList();
    }

    private async Task HandleGetPrevDeposits()
    {
        await RefreshPreviousDepositsList();
    }

    private async Task RefreshNewDepositsList()
    {
        // Swapped for an empty list before the awaits, so a render during loading shows no rows
        // instead of stale ones.
        _newDepositsData = new List<BankDepositTransactionsListModel>();

        var accLedgerData = (await _transactionsService.GetUndepositedTransactionsAsync(_firstTabBankAccountId, _lowDate, _highDate)).ToList();

        var misReceiptData = (await _miscReceiptTrxService.GetUndepositedTransactionsAsync(
            _firstTabBankAccountId, _lowDate, _highDate)).ToList();

        var data = new List<BankDepositTransactionsListModel>();

        // Ledger rows are tagged "T", and a null StudentId becomes 0.
        foreach (var trx in accLedgerData)
        {
            data.Add(new BankDepositTransactionsListModel()
            {
                AccountLedgerId = trx.AccountLedgerId,
                Amount = trx.Amount,
                BankAccountId = trx.BankAccountId,
                Description = trx.Description,
                FullName = trx.FullName,
                Id = trx.Id,
                Reference = trx.ReferenceNumber,
                StudentIdentifier = trx.StudentIdentifier,
                TermId = trx.TermId,
                TransactionDate = trx.TransactionDate,
                TransactionNumber = trx.TransactionNumber,
                TransactionTypeId = trx.TransactionTypeId,
                StudentId = trx.StudentId.GetValueOrDefault(),
                BankDepositTransactionType = "T"
            });
        }

        // Receipt rows are tagged "M", set no StudentId, and copy Description into FullName.
        foreach (var trx in misReceiptData)
        {
            data.Add(new BankDepositTransactionsListModel()
            {
                Amount = trx.Amount,
                BankAccountId = trx.BankAccountId,
                CampusId = trx.CampusId,
                Description = trx.Description,
                Id = trx.Id,
                Reference = trx.ReferenceNumber,
                TermId = trx.TermId,
                TransactionDate = trx.TransactionDate,
                ReceiptNumber = trx.ReceiptNumber,
                FullName = trx.Description,
                BankDepositTransactionType = "M"
            });
        }

        _newDepositsData = data;
    }

    private async Task RefreshPreviousDepositsList()
    {
        // Uses the second selection's account, independent of the new-deposit filters.
        _previousDepositsData = (await _bankAccountService.GetBankDepositsAsync(_secondTabBankAccountId)).ToList();
    }

    private void HandleDetailItemClick(int id)
    {
        // The path has no leading slash, so NavigationManager resolves it against the app's base
        // URI.
        _navigationManager.NavigateTo($"students/{id}/account");
    }

    private async Task HandleStudentNameClick(int studentId)
    {
        string url = $"/students/{studentId}/account";
        // Calls the browser's window.open through JS interop so the account opens in a new tab and
        // this page keeps its state.
        await jsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    private async Task HandleReceiptDescriptionClick(int id)
    {
        string url = $"/studentaccounts/misccash/{id}";
        await jsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    private async Task HandleOpenDetails(int depositId)
    {
        // The details flag is set before the await so the panel opens at once; StateHasChanged
        // re-renders once the rows arrive for the second selection's account.
        _showTransactionDetails = true;
        _depositDetailsData = await _bankAccountService.GetBankDepositDetailsAsync(_secondTabBankAccountId, depositId);
        StateHasChanged();
    }

    private async Task HandleCompleteDepositClick()
    {
        // Totals only the selected rows; for example, selections of 100.00 and 25.50 give a
        // deposit of 125.50.
        var depositAmount = _selectedNewDepositsData.Sum(x => x.Amount);

        // Null when no loaded account matches, in which case the model gets a null name.
        var selectedBankAccount = _bankAccountsData.FirstOrDefault(x => x.Id == _firstTabBankAccountId);

        // The deposit is dated with today's local date.
        var model = new BankDepositListModel(_firstTabBankAccountId, DateOnly.FromDateTime(DateTime.Now), depositAmount, selectedBankAccount?.Name, string.Empty);

        foreach (var item in _selectedNewDepositsData)
        {
            // Rows are routed by their tag; a row tagged neither "T" nor "M" is added to neither
            // list.
            if (item.BankDepositTransactionType == "T")
            {
                model.AccountLedgerTransactions.Add(new AccountLedgerTransactionModel()
                {
                    Amount = item.Amount,
                    AccountLedgerId = item.AccountLedgerId,
                    BankAccountId = item.BankAccountId,
                    Description = item.Description,
                    Id = item.Id,
                    ReferenceNumber = item.Reference,
                    TermId = item.TermId,
                    TransactionNumber = item.TransactionNumber,
                    TransactionTypeId = item.TransactionTypeId,
                    TransactionDate = item.TransactionDate,
                });
            }

            if (item.BankDepositTransactionType == "M")
            {
                model.MiscReceiptTransactions.Add(new MiscReceiptTransactionEditModel()
                {
                    Amount = item.Amount,
                    BankAccountId = item.BankAccountId,
                    CampusId = item.CampusId,
                    Description = item.Description,
                    Id = item.Id,
                    ReferenceNumber = item.Reference,
                    TermId = item.TermId,
                    TransactionTypeId = item.TransactionTypeId,
                    TransactionDate = item.TransactionDate,
                });
            }
        }

        // Takes the id from the matched account, falling back to 0 when no account matched.
        int bankAccountId = selectedBankAccount?.Id ?? 0;
        HttpResponseMessage response = await _bankAccountService.PostBankDepositsAsync(bankAccountId, model);

        if (response.IsSuccessStatusCode)
        {
            // On success the undeposited list is reloaded so posted rows drop out, and the
            // selection is cleared so the posted rows can't be resubmitted.
            notifier.ShowSuccess("Deposits completed");
            await RefreshNewDepositsList();
            _selectedNewDepositsData = new List<BankDepositTransactionsListModel>();
            StateHasChanged();
        }
        else
        {
            // On failure the response body becomes the detail text of the error notification, and
            // the selection and list are left as they were.
            string message = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Assignment Failed", message);
        }
    }
}
