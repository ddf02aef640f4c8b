using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using SelectOptionModel = WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/account")]
[Route("/studentaccount")]
public partial class StudentAccount
{
    [Inject] private IAdvisorsService                       _advisorsService    { get; set; } = default!;
    [Inject] private IStudentsService                       _studentsService    { get; set; } = default!;
    [Inject] private IBankAccountsService                   _bankAccountService { get; set; } = default!;
    [Inject] private IJSRuntime                             _jsRuntime          { get; set; } = default!;
    [Inject] private ITransactionTypesService               _transactionTypeService { get; set; } = default!;
    [Inject] private ITermsService                          _termService            { get; set; } = default!;
    [Inject] private IUserProfileService                    _userProfileService     { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc                    { get; set; } = default!;
    [Inject] private System.Net.Http.IHttpClientFactory     _httpClientFactory      { get; set; } = default!;

    private async Task HandleAddChargeButtonClick()
    {
        await SetupDropdownLists();
        _showPaymentDetailPane = false;
        _showLedgerPane        = false;
        // The saved term preference defaults to "0". A value that is missing or not an integer
        // leaves TermId at 0.
        var term = await _userProfileService.GetPreferenceAsync("Term", "0");

        _newChargeTransaction = new NewAccountChargeTransactionModel()
        {
            TermId              = term.GetIntValue().GetValueOrDefault(),
            TransactionDateTime = DateTime.Now,
            StudentId           = StudentId
        };
        _showChargeDetailPane = true;
        // The short delay and re-render give the charge pane time to render, so the term dropdown
        // reference exists before it receives focus.
        await Task.Delay(100);
        StateHasChanged();
        await _chargeTermDropDownRef.FocusAsync();
    }

    private void HandleCancelChargeButtonClick()
    {
        _showChargeDetailPane = false;
        _showLedgerPane       = true;
    }

    private async Task HandlePostPaymentButtonClick()
    {
        await SetupDropdownLists();
        _showChargeDetailPane = false;
        _showLedgerPane       = false;
        _showRefundDetailPane = false;

        var term        = await _userProfileService.GetPreferenceAsync("Term", "0");
        var bankAccount = _bankAccountsList.FirstOrDefault();
        _newPaymentTransaction = new NewAccountPaymentTransactionModel()
                                 {
                                     TermId              = term.GetIntValue().GetValueOrDefault(),
                                     TransactionDateTime = DateTime.Now,
                                     BankAccountId       = bankAccount == null ? 0 : bankAccount.Id,
                                     StudentId           = StudentId
                                 };
        _showPaymentDetailPane = true;
        // Renders the payment pane before focusing its term dropdown. Scheduled aid is loaded only
        // after focus, so the pane opens without waiting on that call.
        StateHasChanged();
        await _paymentTermDropDownRef.FocusAsync();
        await GetStudentScheduledAid();
    }

    private async Task GetStudentScheduledAid()
    {
        var status = "Scheduled";
        using var client = _httpClientFactory.CreateClient("FinancialAidAPI");
        var       response = await client.GetFromJsonAsync<StudentScheduledDisbursementsModel[]>($"Students/{StudentId}/FundSources/ScheduledDisbursements/{status}");
        _scheduledDisbursements = response!;
    }

    private async Task GetStudentPaidAid()
    {
        var status = "Paid";
        using var client = _httpClientFactory.CreateClient("FinancialAidAPI");
        var       response = await client.GetFromJsonAsync<StudentScheduledDisbursementsModel[]>($"Students/{StudentId}/FundSources/ScheduledDisbursements/{status}");
        _paidDisbursements = response!;
    }

    private async Task HandlePostRefundButtonClick()
    {
        await SetupDropdownLists();
        // Builds the refundable sources from payment rows ("P") only, one entry per payment type
        // name, with PaymentAmount summed across all of that type's payments. The id and financial
        // aid flag are taken from the first payment in each group.
        _refundData = _data.Where(x => x.ChargeOrPayment == "P").GroupBy(x => x.TransactionTypeName)
                           .Select(s => new AccountTransactionModel()
                                        {
                                            TransactionTypeId   = s.FirstOrDefault()!.TransactionTypeId,
                                            TransactionTypeName = s.FirstOrDefault()!.TransactionTypeName,
                                            PaymentAmount       = s.Sum(y => y.PaymentAmount),
                                            IsFinancialAid      = s.FirstOrDefault()!.IsFinancialAid
                                        }).ToList();
        _isPaymentSourceSelected = false;
        _showChargeDetailPane    = false;
        _showPaymentDetailPane   = false;
        _showLedgerPane          = false;

        var term        = await _userProfileService.GetPreferenceAsync("Term", "0");
        var bankAccount = _bankAccountsList.FirstOrDefault();
        _newRefundTransaction = new NewAccountRefundTransactionModel()
                                {
                                    TermId              = term.GetIntValue().GetValueOrDefault(),
                                    TransactionDateTime = DateTime.Now,
                                    BankAccountId       = bankAccount == null ? 0 : bankAccount.Id,
                                    StudentId           = StudentId
                                };
        _showRefundDetailPane = true;
        await Task.Delay(100);

        StateHasChanged();
        await GetStudentPaidAid();
    }

    private async Task HandleShowChangeLogButtonClick()
    {
        _isPaymentSourceSelected = false;
        _showChargeDetailPane    = false;
        _showPaymentDetailPane   = false;
        _showLedgerPane          = false;
        _showRefundDetailPane    = false;

        using var client   = _httpClientFactory.CreateClient("StudentAccountsAPI");
        var       response = await client.GetFromJsonAsync<List<AccountLedgerTransactionAuditModel>>($"Students/{StudentId}/AccountLedger/Transactions/ChangeHistory");
        _changeHistory      = response!;
        _showChangeLogPane  = true;
    }

    private void HandleHideChangeLogButtonClick()
    {
        _showLedgerPane     = true;
        _showChangeLogPane  = false;
    }


    private void HandleRefundItemEditClick(AccountTransactionModel item)
    {
        _isPaymentSourceSelected                               = true;
        _newRefundTransaction.RefundTypeId                     = item.TransactionTypeId;
        _newRefundTransaction.PaymentTypeName                  = item.TransactionTypeName;
        _newRefundTransaction.Description                      = $"{_loc["REFUND"]} - {item.TransactionTypeName}";
        _newRefundTransaction.TotalPaymentAmount               = item.PaymentAmount;
        _newRefundTransaction.StudentId                        = StudentId;
        _selectedRefund                                        = item;
        // Keeps only the paid disbursements whose transaction code matches the selected payment
        // type. If none match, the selection is treated as not financial aid, so the refund is
        // handled as an ordinary payment refund. This relies on GetStudentPaidAid having finished
        // filling _paidDisbursements.
        _paidDisbursementsFiltered                             = _paidDisbursements.Where(x => x.TransactionCodeId == _selectedRefund.TransactionTypeId).ToArray();
        if (_paidDisbursementsFiltered.Count() <= 0) _selectedRefund.IsFinancialAid = false;
    }

    private void HandleCancelRefundButtonClick()
    {
        _isPaymentSourceSelected = false;
        _showRefundDetailPane    = false;
        _showLedgerPane          = true;
    }

    /// <summary>
    /// Besides switching panes, this re-enables the payment type choice and clears the selected
    /// transaction type, so the next payment starts fresh.
    /// </summary>
    private void HandleCancelPaymentButtonClick()
    {
        _showPaymentDetailPane  = false;
        _showLedgerPane         = true;
        paymentTypeEnabled      = true;
        selectedTransTypeValue  = new SelectOptionModel();
    }

    private async Task HandleRefreshClick()
    {
        await RefreshList();
    }

    /// <summary>
    /// Prefills the charge amount from the selected charge type's default, or 0 when that type has
    /// no default. Values that are null or not integers are ignored.
    /// </summary>
    private void HandleTransactionTypeChange(object value)
    {
        if (value == null)
            return;

        if (Int32.TryParse(value.ToString(), out var transactionTypeId))
        {
            var transType = _chargeTypesList.FirstOrDefault(w => w.Id == transactionTypeId);
            if (transType != null)
            {
                _newChargeTransaction.Amount = transType.DefaultAmount.GetValueOrDefault();
            }
        }
    }

    private void HandleStatementButtonClick()
    {
        _navigationManager.NavigateTo($"students/{StudentId}/accountstatement");
    }

    private async Task HandleExcelExport(GridAfterExcelExportEventArgs args)
    {
        notifier.ShowInfo("Formatting Document for Export");
        using var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
        var studentResult = await httpClient
            .GetFromJsonAsync<StudentQueryResponseModel>($"Students/{StudentId}/summary"
            );

        // Copies the grid's exported bytes into a fresh stream so the workbook can be re-imported
        // and edited before the file is handed back.
        using var stream = new MemoryStream(args.Stream.ToArray());

        var formatProvider = new Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx
                                        .XlsxFormatProvider();
        using var workbook = formatProvider.Import(stream);
        using var sheet = workbook.Worksheets[0];

        // Insert and format some header rows
        sheet.Rows.Insert(0, 5);

        sheet.Cells[0, 0].SetValue("Student Account Detail");
        var boldStyle = workbook.Styles.Add("boldstyle", Telerik.Windows.Documents.Spreadsheet.PropertySystem
                                                                .CellStyleCategory.Custom);
        boldStyle.IsBold = true;

        sheet.Cells[2, 0].SetValue("Student Name");
        sheet.Cells[3, 0].SetValue(studentResult.Name);

        sheet.Cells[2, 1].SetValue("Student Id");
        sheet.Cells[3, 1].SetValue(studentResult.StudentIdentifier);

        sheet.Cells[2, 2].SetValue("Campus");
        sheet.Cells[3, 2].SetValue(studentResult.CampusName);

        sheet.Cells[2, 3].SetValue("Program");
        sheet.Cells[3, 3].SetValue(studentResult.ProgramName);

        sheet.Cells[2, 4].SetValue("Status");
        sheet.Cells[3, 4].SetValue(studentResult.StatusName);

        // Bolds the value row (row 3, columns 0 to 4), not the label row above it.
        sheet.Cells[3, 0, 3, 4].SetStyleName("boldstyle");

        // Fills the shifted grid header row across columns 0 to 6, the same column range that is
        // auto-fitted below.
        sheet.Cells[5, 0, 5, 6].SetFill(new Telerik.Windows.Documents.Spreadsheet.Model.PatternFill(
                                                                                                    Telerik.Windows.Documents.Spreadsheet.Model.PatternType.Solid,
                                                                                                    Telerik.Documents.Media.Color.FromArgb((byte)248, (byte)248,
                                                                                                                                           (byte)248, (byte)88),
                                                                                                    Telerik.Documents.Media.Colors.Transparent));

        sheet.Columns[0, 6].AutoFitWidth();
        using var outputStream = new MemoryStream();
        formatProvider.Export(workbook, outputStream);
        // Replacing args.Stream makes the grid download the reworked workbook instead of the raw
        // export.
        args.Stream = outputStream;
        notifier.ShowSuccess("Export complete");
    }

    private async Task HandleEditTransaction(int id)
    {
        EditId          = id;
        _showPaymentDetailPane = false;
        _showLedgerPane = false;
        _showEditTrxPane = true;
        await RefreshList();
    }

    private void HandleVoidTransaction(int id)
    {
        VoidId          = id;
        _voidNotes      = string.Empty;
        _voidDialogVisible = true;
    }

    private async Task HandleSaveVoidTransaction()
    {
        var voidTransaction = new VoidTransactionModel()
        {
            Notes = _voidNotes,
            TransactionDateTime = DateTime.Now
        };
        var response = await _httpClientFactory.CreateClient("StudentAccountsAPI")
                                               .PostAsJsonAsync($"Transactions/{VoidId}/Void", voidTransaction);
        // Only a 200 response is read as a PostEntityResponse. Any other status shows the raw
        // response body as the error. In every case the dialog closes and the data is refreshed.
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            var result = await response.Content.ReadFromJsonAsync<PostEntityResponse>();
            if (result.IsSuccess)
            {
                notifier.ShowSuccess(_loc["TRANSACTION_VOIDED"]);
            }
            else
            {
                notifier.ShowError(_loc["TRANSACTION_VOID_FAILED"], result.Message);
            }
        }
        else
        {
            var message = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["TRANSACTION_VOID_FAILED"], message);
        }

        _voidDialogVisible = false;
        await RefreshData();
    }

    private async Task OnEditTransactionClose()
    {
        _showLedgerPane = true;
        _showEditTrxPane = false;
        await RefreshList();
    }

    private async Task OpenReportClick(int accountLedgerTransactionId, int transactionNumber)
    {
        pdfPreviewViewVisible = false;
        _documentTitle = String.Empty;
        _fileContent = [];
        using var client   = _httpClientFactory.CreateClient("StudentAccountsAPI");
        var       response = await client.GetFromJsonAsync<PaymentReceiptModel>($"Students/{StudentId}/AccountLedger/PaymentTransactions/{accountLedgerTransactionId}/Receipt");
        // A receipt with Status false stops here, leaving the preview hidden and the title and
        // content cleared as set above.
        if (response is { Status: false })
        {
            notifier.ShowError(_loc["WE_HAD_A_PROBLEM_GENERATING_THE_RECEIPT_PLEASE_TRY_AGAIN_LATER"]);
            return;
        }
        _documentTitle = transactionNumber.ToString();
        // The receipt arrives as base64 text and is decoded to bytes for the preview.
        _fileContent = Convert.FromBase64String(response!.FileContent);
        pdfPreviewViewVisible = true;

    }

    private void HandlePdfPreviewViewCloseClick()
    {
        pdfPreviewViewVisible = false;
        _fileContent = [];
    }

    void AdvisorChangedHandler(object value)
    {
        // The value is cast directly to int, so the advisor dropdown is expected to supply an int
        // id.
        int id = (int)value;
        var item = _advisorsData.FirstOrDefault(x => x.Id == id);
        _studentAccountsAdvisor = item;

    }

    async Task RemoveAdvisorHandler()
    {

        // Only the advisor whose advisement area is "account" is removed. If the student has none,
        // nothing happens.
        var advisor = _studentCurrentAdvisorList.FirstOrDefault(w => w.AdvisementArea == "account");
        if (advisor != null)
        {
            var response = await _studentsService.DeleteAdvisorAsync(StudentId, advisor.Id);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                notifier.ShowSuccess(_loc["ADVISOR_REMOVED"]);
                await RefreshAdvisor();
            }
            else
            {
                var message = await response.Content.ReadAsStringAsync();
                notifier.ShowError($"{_loc["REMOVE_FAILED"]} {_loc["STATUS_CODE"]} {response.StatusCode}", message);
            }
        }
    }

    async Task SaveAdvisorHandler()
    {
        var response = await _studentsService.SaveAdvisorAsync(StudentId, _studentAccountsAdvisor.PersonId, _studentAccountsAdvisor);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            notifier.ShowSuccess(_loc["ADVISOR_SAVED"]);
            await RefreshAdvisor();
        }
        else
        {
            var message = await response.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]} {_loc["STATUS_CODE"]} {response.StatusCode}", message);
        }
    }

    /// <summary>
    /// Rebuilds the current filter, group and sort from the grid state only when sorting changes,
    /// then recalculates balances in that new order. Filter or group changes alone leave the
    /// balances as they were.
    /// </summary>
    private void HandleGridStateChanged(GridStateEventArgs<AccountTransactionModel> args)
    {
        if (args.PropertyName == "SortDescriptors")
        {
            var state = args.GridState;
            List<IFilterDescriptor> descriptors = new List<IFilterDescriptor>(state.FilterDescriptors);
            // The search box filter is kept separately from the column filters in the grid state,
            // so it is added here to make the balance follow the rows actually shown.
            descriptors.Add(state.SearchFilter);

            var request = new DataSourceRequest()
            {
                Filters = descriptors,
                Groups = state.GroupDescriptors.ToList(),
                Sorts = state.SortDescriptors.ToList()
            };

            DataSourceResult result = _data.ToDataSourceResult(request);

            var data = (result.Data as IEnumerable<AccountTransactionModel>);

            CalculateBalance(data);
        }
    }

    /// <summary>
    /// Recomputes the running balance in the order given, so the sorted view shows balances that
    /// accumulate top to bottom. Charges ("C") add ChargeAmount and every other row subtracts
    /// PaymentAmount. For example, a charge of 500 then a payment of 200 gives 500, then 300. Each
    /// value is written back onto the matching row in _data by Id.
    /// </summary>
    private void CalculateBalance(IEnumerable<AccountTransactionModel> data)
    {
        decimal balance = 0;
        foreach (var item in data)
        {
            balance += (item.ChargeOrPayment == "C") ? item.ChargeAmount : item.PaymentAmount * -1;
            // The balance is stored on the row in _data, not on the item from the sorted result,
            // so that the grid's bound rows carry the value. The lookup assumes every Id in the
            // sorted data exists in _data.
            var row = _data.FirstOrDefault(x => x.Id == item.Id);
            row.CalculatedBalance = balance;
        }
    }

    /// <summary>
    /// Returns early when the same option is chosen again, which avoids an unneeded reload.
    /// </summary>
    public async Task HandleTransactionOptionChanged(int newValue)
    {
        if (_enrollentOrOverallTransactionSelected == newValue)
            return;
        _enrollentOrOverallTransactionSelected = newValue;
        await RefreshList();
    }

    void HandleShowVoidedTransactions()
    {        
        _showVoidedTransactions = !_showVoidedTransactions;
    }
}
