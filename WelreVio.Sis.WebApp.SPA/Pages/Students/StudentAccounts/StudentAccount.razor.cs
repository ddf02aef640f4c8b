/*
 * Drives a student's account ledger page. It loads the student and their ledger rows from the
 * StudentAccountsAPI client, sums charges and payments over rows that are not voided, and writes a
 * running balance into each row. Pane flags switch the view between the ledger and the panes for a
 * new charge, payment or refund, the change history, a transaction edit, a void dialog and a PDF
 * receipt preview, and each save reloads the ledger. The account advisor is managed against a list
 * of advisor options built once at start-up. RefreshList must have loaded the student before
 * SetupDropdownLists runs, because the bank accounts are fetched by the student's campus, and the
 * lookup lists stay cached until the terms list is emptied.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using SelectOptionModel = WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel;
using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentsService;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts
{
    // The routes and the layout are set by the markup (@page, @layout).
    public partial class StudentAccount : ComponentBase
    {
        /// <summary>
        /// Replaced by RefreshList for each load; its Name feeds the export file name and its
        /// CampusId picks the bank accounts in SetupDropdownLists.
        /// </summary>
        private StudentModel _student = new();
        /// <summary>
        /// Ledger rows of the current student, null until the first RefreshList. CalculateBalance
        /// writes CalculatedBalance into these same row objects, and the totals, refund grouping
        /// and grid state handler all read from here.
        /// </summary>
        private List<AccountTransactionModel> _data;
        /// <summary>
        /// The three new-transaction models are replaced by a fresh instance each time their pane
        /// opens; OnSelect and HandleRefundItemEditClick then fill fields into that instance.
        /// </summary>
        private NewAccountChargeTransactionModel _newChargeTransaction = new();
        private NewAccountPaymentTransactionModel _newPaymentTransaction = new();
        private NewAccountRefundTransactionModel _newRefundTransaction = new();
        /// <summary>
        /// Its emptiness is the only cache check for every lookup list loaded by
        /// SetupDropdownLists.
        /// </summary>
        private List<TermListModel> _termsList = new();
        private List<BankAccountListModel> _bankAccountsList = new();
        private List<AccountLedgerTransactionAuditModel> _changeHistory = new();
        private List<TransactionTypeListModel> _chargeTypesList = new();
        private List<TransactionTypeListModel> _paymentTypesList = new();
        /// <summary>
        /// Subset of _paymentTypesList chosen by IsFinancialAid in RefreshTransactionCodeList.
        /// </summary>
        private List<TransactionTypeListModel> _filteredPaymentTypesList = new();
        /// <summary>
        /// One row per payment transaction type name, with PaymentAmount summed across that type's
        /// payments; built when the refund pane opens.
        /// </summary>
        private List<AccountTransactionModel> _refundData = new();
        private List<StudentProgramEnrollmentModel> _programsList = new();
        const string Payment = "P";
        /// <summary>
        /// Disbursements with status "Scheduled", loaded when the payment pane opens.
        /// </summary>
        private StudentScheduledDisbursementsModel[] _scheduledDisbursements = [];
        /// <summary>
        /// Disbursements with status "Paid", loaded when the refund pane opens; the filtered array
        /// keeps those matching the chosen refund row's transaction type.
        /// </summary>
        private StudentScheduledDisbursementsModel[] _paidDisbursements = [];
        private StudentScheduledDisbursementsModel[] _paidDisbursementsFiltered = [];
        /// <summary>
        /// The grouped refund row last picked; its IsFinancialAid flag is cleared when no paid
        /// disbursement shares its transaction type.
        /// </summary>
        private AccountTransactionModel? _selectedRefund;

        [Inject] private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Member names are the same text as the Code values in paymentTypeOptions, which
        /// RefreshTransactionCodeList compares as strings.
        /// </summary>
        private enum PaymentType
        {
            SchedulePaymentName = 0,
            UnschedulePaymentName = 1,
        }

        /// <summary>
        /// Chooses which new-transaction model OnSelect copies the selected disbursement into.
        /// </summary>
        private enum PostType
        {
            Payment = 0,
            Refund = 1,
        }

        #region Properties & Fields

        /// <summary>
        /// Every success and error message of this component is shown through this cascaded
        /// notifier.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        [CascadingParameter]
        private bool isReadonly { get; set; }
        [Parameter]
        public int StudentId { get; set; }

        private bool _useInvoices { get; set; } = false; //change this flag to true to use the Invoices
        /// <summary>
        /// Default name; RefreshList replaces it with one built from the student's name.
        /// </summary>
        private string _exportFileName { get; set; } = "studentfirst-studentledger-export";
        /// <summary>
        /// CSS class toggled between "schedGridHidden" and "schedGridShow" by
        /// RefreshTransactionCodeList.
        /// </summary>
        string scheduledDisbursementGridClass { get; set; } = "schedGridHidden";

        /// <summary>
        /// These start as unrendered instances; the pane-open methods wait and re-render before
        /// calling FocusAsync on them.
        /// </summary>
        private TelerikComboBox<TermListModel, int> _chargeTermDropDownRef { get; set; } = new();
        private TelerikComboBox<TermListModel, int> _paymentTermDropDownRef { get; set; } = new();

        /// <summary>
        /// List of refund "Payable to" options.
        /// </summary>
        private List<SelectOptionModel> _refundPayableToOptions { get; set; } = new();

        /// <summary>
        /// List of all possible student advisor options.
        /// </summary>
        List<AdvisorEditModel> _advisorsData { get; set; }

        /// <summary>
        /// Currently selected student advisor.
        /// </summary>
        AdvisorEditModel _studentAccountsAdvisor { get; set; }

        /// <summary>
        /// List of current student advisors.
        /// </summary>
        List<AdvisorListModel> _studentCurrentAdvisorList;

        private TelerikGrid<AccountTransactionModel> GridRef { get; set; }
        private TelerikForm _chargeForm { get; set; }
        private TelerikForm _paymentForm { get; set; }
        private TelerikForm _refundForm { get; set; }
        private TelerikForm _advisorForm { get; set; }

        /// <summary>
        /// Transaction id handed to the edit pane, set by HandleEditTransaction.
        /// </summary>
        private int EditId { get; set; }

        /// <summary>
        /// Transaction id put into the void request URL by HandleSaveVoidTransaction.
        /// </summary>
        private int VoidId { get; set; }

        /// <summary>
        /// True only when the ledger holds more than 15 rows.
        /// </summary>
        private bool _pageable { get; set; }

        /// <summary>
        /// The _show...Pane flags pick what is displayed; each open or close method sets the ones
        /// it needs, and a change of student resets them to the ledger.
        /// </summary>
        private bool _showLedgerPane { get; set; }

        private bool _showChargeDetailPane { get; set; }

        private bool _showPaymentDetailPane { get; set; }

        private bool _showRefundDetailPane { get; set; }

        private bool _showChangeLogPane { get; set; }

        /// <summary>
        /// True once a refund source row has been picked; reset when the refund pane opens, is
        /// cancelled or is saved.
        /// </summary>
        private bool _isPaymentSourceSelected { get; set; }

        private bool _showEditTrxPane { get; set; }

        /// <summary>
        /// Becomes true only after a receipt has been decoded into _fileContent.
        /// </summary>
        private bool pdfPreviewViewVisible { get; set; }
        /// <summary>
        /// Gets or sets the TelerikPdf Viewer.
        /// </summary>
        public TelerikPdfViewer pdfViewerRef { get; set; }

        string _documentTitle { get; set; }
        /// <summary>
        /// Decoded PDF bytes of the receipt preview; emptied when the preview opens again or
        /// closes.
        /// </summary>
        byte[] _fileContent { get; set; }
        private bool paymentTypeEnabled { get; set; } = false;
        /// <summary>
        /// Set true at start-up when the student has more than one enrollment.
        /// </summary>
        private bool hasMultipleEnrollments { get; set; } = false;
        /// <summary>
        /// Option Id 1 shows the current enrollment and Id 2 all enrollments; RefreshList treats 1
        /// as the enrollment endpoint and any other value as all.
        /// </summary>
        private List<SelectOptionModel> _enrollmentOrOverallTransactionOptions { get; set; }
        private int _enrollmentOrOverallTransactionSelected { get; set; } = 1;

        /// <summary>
        /// Reset to 0 and summed by CalculateTotals on every RefreshList.
        /// </summary>
        private decimal? chargeSum { get; set; }
        private decimal? paymentSum { get; set; }

        /// <summary>
        /// Id of the student last loaded, compared with StudentId in OnParametersSetAsync to tell
        /// when the page moves to another student.
        /// </summary>
        int _studentId;

        /// <summary>
        /// Reset to an empty option when the payment pane is cancelled.
        /// </summary>
        private SelectOptionModel selectedTransTypeValue { get; set; } = new();
        protected List<SelectOptionModel> paymentTypeOptions { get; set; }

        /// <summary>
        /// Gets or sets a str of selected Student
        /// </summary>
        public IEnumerable<StudentScheduledDisbursementsModel> SelectedItems { get; set; }

        /// <summary>
        /// Gets or sets a preferred selected Student
        /// </summary>
        public StudentScheduledDisbursementsModel SelectedStudent { get; set; }

        /// <summary>
        /// List of scheduled disbursements for the selected student.
        /// </summary>
        public List<StudentScheduledDisbursementsModel> scheduledDisbursementsList { get; set; }

        /// <summary>
        /// Void dialog state: visibility, its reference and the notes typed for the void request.
        /// </summary>
        private bool _voidDialogVisible { get; set; } = false;
        private TelerikDialog _voidDialogRef { get; set; }
        private string _voidNotes { get; set; }

        /// <summary>
        /// Flipped by HandleShowVoidedTransactions; the totals skip voided rows whatever its value.
        /// </summary>
        private bool _showVoidedTransactions { get; set; } = false;

        #endregion

        #region Event Methods

        /// <summary>
        /// Advisor options are built before RefreshData because RefreshAdvisor looks the student's
        /// primary advisor up in _advisorsData, and the enrollment count is read before the ledger
        /// loads; the ledger pane is shown only once data is in.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            // Recording the id here keeps OnParametersSetAsync, which runs right after
            // initialization, from loading the same student twice.
            _studentId = StudentId;
            var allAdvisors = await _advisorsService.GetListAsync();

            // Only advisors with area "account" are kept, each mapped to an edit model preset as
            // the primary replacement ("R") for this student. DistinctBy keeps the first entry per
            // Id, so an advisor listed twice shows once.
            _advisorsData = allAdvisors.Where(w => w.AdvisementArea == "account").Select(a => new AdvisorEditModel //for advisorEditModel
            {
                Name = a.Name,
                Id = a.Id,
                AdvisementArea = "account",
                PersonId = a.PersonId,
                AddOrReplace = "R",
                IsPrimary = true,
                StudentList = new List<int>() { StudentId }
            }).DistinctBy(a => a.Id).ToList();

            // Dropdown for 'Payable To' field is only 'Student' or 'Fund'
            _refundPayableToOptions.Add(new SelectOptionModel { Name = _loc["STUDENT"], Code = "S" });
            _refundPayableToOptions.Add(new SelectOptionModel { Name = _loc["FUND"], Code = "F" });

            // These codes are the strings RefreshTransactionCodeList tests; "SchedulePaymentName"
            // shows the scheduled disbursement grid.
            paymentTypeOptions = new List<SelectOptionModel>()
            {
                new SelectOptionModel {Name= _loc["SCHEDULED_DISBURSEMENT_STUDENT_PAYMENT_PLAN"],Code="SchedulePaymentName"},
                new SelectOptionModel {Name= _loc["UNSCHEDULED_PAYMENT"],Code="UnschedulePaymentName"}
            };

            _programsList = await _studentsService.GetStudentEnrollments(StudentId);
            // For example two enrollments set the flag, while zero or one leave it false.
            if (_programsList.Count > 1)
            {
                hasMultipleEnrollments = true;
            }
            _enrollmentOrOverallTransactionOptions = new List<SelectOptionModel>() { new SelectOptionModel() { Id = 1, Name = _loc["SHOW_CURRENT_ENROLLMENT_TRANSACTIONS"] }, new SelectOptionModel() { Id = 2, Name = _loc["SHOW_TRANSACTIONS_FROM_ALL_ENROLLMENTS"] } };

            await RefreshData();
            _showLedgerPane = true;
        }
        /// <summary>
        /// Also runs right after OnInitializedAsync, when the ids match and nothing is reloaded;
        /// only a real change of StudentId resets the panes and reloads.
        /// </summary>
        protected async override Task OnParametersSetAsync()
        {
            // when navigating to another student
            if (_studentId != StudentId)
            {
                _showChangeLogPane = false;
                _showChargeDetailPane = false;
                _showPaymentDetailPane = false;
                _showRefundDetailPane = false;
                _showEditTrxPane = false;
                _showLedgerPane = true;
                // The lookup lists load again for this student, as the bank accounts are those of its campus.
                _termsList.Clear();
                // Updated before the reload so a later parameter set for the same student does not
                // reload again.
                _studentId = StudentId;
                await RefreshData();
            }
        }
        /// <summary>
        /// Refreshes 'Grid', 'chargeSum', 'paymentSum' and Advisor.
        /// </summary>
        /// <returns></returns>
        private async Task RefreshData()
        {
            // The ledger loads before the advisor; both read StudentId.
            await RefreshList();
            await RefreshAdvisor();
        }
        private async Task RefreshAdvisor()
        {
            // Reset first so that a student with no primary account advisor shows an empty
            // selection rather than the previous one.
            _studentAccountsAdvisor = new AdvisorEditModel();
            _studentCurrentAdvisorList = await _studentsService.GetStudentAdvisorsAsync(StudentId);

            // Only a primary advisor in the "account" area counts; if its Id is not among
            // _advisorsData, FirstOrDefault leaves the selection null.
            var advisor = _studentCurrentAdvisorList.FirstOrDefault(w => w.AdvisementArea == "account" && w.IsPrimary);
            if (advisor != null)
            {
                _studentAccountsAdvisor = _advisorsData.FirstOrDefault(x => x.Id == advisor.Id);
            }
        }

        //Fires when we select student from dropdown and perform some action(Charge,payment,refund)
        private void OnSelect(IEnumerable<StudentScheduledDisbursementsModel> studentScheduledDisbursements, PostType postType)
        {
            // Only the first selected disbursement is used; its amounts, ids and term are copied
            // into the payment or refund model, depending on postType, so the form fields start
            // from that disbursement.
            SelectedStudent = studentScheduledDisbursements.FirstOrDefault();
            if (postType is PostType.Payment)
            {
                //Assign data from selected items(Scheduled Disbursement Student) to payment form
                _newPaymentTransaction.TransactionAmount = SelectedStudent.ScheduledAmount;
                _newPaymentTransaction.PaymentTypeId = SelectedStudent.TransactionCodeId;
                _newPaymentTransaction.FundSourceId = SelectedStudent.Id;
                _newPaymentTransaction.FinancialAidDisbursementId = SelectedStudent.ScheduledDisbursementId;
                _newPaymentTransaction.Description = SelectedStudent.FundName;
                _newPaymentTransaction.StudentPaymentType = SelectedStudent.StudentPaymentType;
                _newPaymentTransaction.InterestAmount = SelectedStudent.InterestAmount;
                _newPaymentTransaction.PrincipalAmount = SelectedStudent.PrincipalAmount;
                _newPaymentTransaction.TermId = Convert.ToInt32(SelectedStudent.TermId);
                _newPaymentTransaction.StudentAcademicYearId = SelectedStudent.StudentAcademicYearId;
                _newPaymentTransaction.PaymentPeriodId = Convert.ToInt32(SelectedStudent.PaymentPeriodId);
            }
            if (postType is PostType.Refund)
            {
                _newRefundTransaction.ActualDisbursementId = SelectedStudent.ScheduledDisbursementId;
                _newRefundTransaction.TermId = Convert.ToInt32(SelectedStudent.TermId);
                _newRefundTransaction.TransactionAmount = SelectedStudent.ScheduledAmount;
                _newRefundTransaction.FundSourceId = SelectedStudent.Id;
                _newRefundTransaction.StudentAcademicYearId = SelectedStudent.StudentAcademicYearId;
                _newRefundTransaction.PaymentPeriodId = Convert.ToInt32(SelectedStudent.PaymentPeriodId);
            }
            // Narrows the selection to the single row that was used.
            SelectedItems = new List<StudentScheduledDisbursementsModel>() { SelectedStudent };

            // Needs SelectedStudent set above, as the child grid filters by its Id.
            GetChildGridData();
        }

        //Get the Scheduled Disbursements data based on the student
        private void GetChildGridData()
        {
            // Replaces the list with every scheduled disbursement whose Id equals the selected
            // row's Id, the same Id that OnSelect stores as FundSourceId.
            if (scheduledDisbursementsList is null) scheduledDisbursementsList = new();
            scheduledDisbursementsList.Clear();
            scheduledDisbursementsList = _scheduledDisbursements.Where(students => students.Id == SelectedStudent.Id).ToList();
        }

        /// <summary>
        /// Gets Student data and the transactions associated with them from the API
        /// </summary>
        /// <returns></returns>
        private async Task RefreshList()
        {
            // Named client; the student, the ledger rows and the refresh of totals and balances
            // all come from this one method.
            using var client = _httpClientFactory.CreateClient("StudentAccountsAPI");

            // The student is fetched first because its name is needed for the export file name.
            _student = await client.GetFromJsonAsync<StudentModel>("Students/" + StudentId);
            // The name is passed through StringExtensions.CleanFileName with "-" and placed
            // between the fixed prefix and "-export".
            _exportFileName = "studentfirst-studentledger-" + StringExtensions.CleanFileName(_student.Name, "-", true) + "-export";
            // Value 1 loads the current enrollment's transactions; any other value loads those
            // from all enrollments.
            if (_enrollmentOrOverallTransactionSelected == 1)
            {
                _data = _data = await client.GetFromJsonAsync<List<AccountTransactionModel>>("Students/" + StudentId + "/AccountLedger/Transactions/Enrollment");
            }
            else
            {
                _data = _data = await client.GetFromJsonAsync<List<AccountTransactionModel>>("Students/" + StudentId + "/AccountLedger/Transactions");
            }

            // For example 15 rows leave the grid unpaged and 16 rows page it.
            _pageable = _data.Count > 15 ? true : false;
            CalculateTotals();
            // The running balance here follows the rows in the order the API returned them; a grid
            // sort recomputes it in HandleGridStateChanged.
            CalculateBalance(_data);
            // GridRef is assigned only once the ledger pane has rendered; before that the grid
            // binds _data when it first renders.
            GridRef?.Rebind();

            // Needed because this method also runs from handlers and lifecycle paths where a
            // re-render is not otherwise triggered after the awaits.
            StateHasChanged();
        }

        //Calculate charges and charges and payments totals
        private void CalculateTotals()
        {
            //reset
            chargeSum = 0;
            paymentSum = 0;

            // Voided rows are skipped; a row coded "C" adds ChargeAmount, any other code adds
            // PaymentAmount. For example C 100, P 40 and a voided C 50 give chargeSum 100 and
            // paymentSum 40.
            foreach (var row in _data.Where(d => d.IsVoided == false))
            {
                //Calculate Total Charges
                if (row.ChargeOrPayment == "C")
                {
                    chargeSum += row.ChargeAmount;
                }
                //Calculate Total Payments
                else
                {
                    paymentSum += row.PaymentAmount;
                }
            }
        }
        /// <summary>
        /// Fetches the terms list from the API.
        /// </summary>
        /// <returns></returns>
        private async Task SetupDropdownLists()
        {
            // The lookup lists are fetched once per student. Navigating to another student
            // clears the terms (OnParametersSetAsync), so the bank accounts follow its campus.
            if (!_termsList.Any())
            {
                // Must run after RefreshList has loaded _student, whose CampusId is read below.
                var t = await _termService.GetListAsync();
                _termsList = t.OrderBy(o => o.Name).ToList();

                var list = await _transactionTypeService.GetListAsync();

                // Types are split by their ChargeOrPayment code, "C" for charges and "P" for
                // payments, each sorted by name; a type with another code lands in neither list.
                _chargeTypesList = list.Where(w => String.Equals(w.ChargeOrPayment, "C")).OrderBy(o => o.Name).ToList();

                _paymentTypesList = list.Where(w => String.Equals(w.ChargeOrPayment, "P")).OrderBy(o => o.Name).ToList();

                // Search bank accounts on the student campus
                var result = await _bankAccountService.GetBankAccountsByCampusAsync(_student.CampusId, true);
                // Display name is the account name, " - " and the last four characters of the
                // account number, e.g. name "Operating" with number 123456789 gives "Operating -
                // 6789".
                _bankAccountsList = result.Select(x => new BankAccountListModel
                {
                    Name = x.Name + " - " + x.AccountNumber.ToString().Substring(x.AccountNumber.ToString().Length - 4),
                    Id = x.Id,
                }).OrderBy(o => o.Name).ToList();
            }
        }


        //This method will update list of Transaction Code drop down based on selected Payment Name from dropdown
        private void RefreshTransactionCodeList(object value)
        {
            // The value is compared through ToString: "SchedulePaymentName" shows the disbursement
            // grid and keeps financial aid payment types, anything else hides it and keeps the
            // rest.
            if (value.ToString() == "SchedulePaymentName")
            {
                scheduledDisbursementGridClass = "schedGridShow";
                _filteredPaymentTypesList = _paymentTypesList.Where(x => x.IsFinancialAid == true).ToList();
            }
            else
            {
                scheduledDisbursementGridClass = "schedGridHidden";
                _filteredPaymentTypesList = _paymentTypesList.Where(x => x.IsFinancialAid == false).ToList();
            }
        }

        /// <summary>
        /// Submits the new Charge transaction to the API.
        /// </summary>
        /// <returns></returns>
        private async Task HandleSubmitNewChargeTransactionForm()
        {
            // Posts to the student id stored in the model when the pane opened. On success the
            // pane closes and the ledger reloads; on failure the response body is shown and the
            // pane and its model stay as they are, so the user can resubmit.
            using var client = _httpClientFactory.CreateClient("StudentAccountsAPI");
            HttpResponseMessage resultPost = await client.PostAsJsonAsync<NewAccountChargeTransactionModel>("Students/" + _newChargeTransaction.StudentId + "/AccountLedger/ChargeTransactions", _newChargeTransaction);

            if (resultPost.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["CHARGE_SAVED"]);
                _showChargeDetailPane = false;
                _showLedgerPane = true;
                await RefreshList();
            }
            else
            {
                var errMsg = await resultPost.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], errMsg);
            }
        }
        /// <summary>
        /// Submits the new Payment transaction to the API.
        /// </summary>
        /// <returns></returns>
        private async Task HandleSubmitNewPaymentTransactionForm()
        {
            // Same flow as the charge submit, against the payment endpoint.
            using var client = _httpClientFactory.CreateClient("StudentAccountsAPI");
            HttpResponseMessage resultPost = await client.PostAsJsonAsync<NewAccountPaymentTransactionModel>("Students/" + _newPaymentTransaction.StudentId + "/AccountLedger/PaymentTransactions", _newPaymentTransaction);

            if (resultPost.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["PAYMENT_SAVED"]);
                _showPaymentDetailPane = false;
                _showLedgerPane = true;
                await RefreshList();
            }
            else
            {
                var errMsg = await resultPost.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], errMsg);
            }
        }

        /// <summary>
        /// Submits the new Refund transaction to the API.
        /// </summary>
        /// <returns></returns>
        private async Task HandleSubmitNewRefundTransactionForm()
        {
            using var client = _httpClientFactory.CreateClient("StudentAccountsAPI");

            // Same flow as the charge submit, but here the ledger reloads before the refund pane
            // flags are reset.
            HttpResponseMessage resultPost = await client.PostAsJsonAsync<NewAccountRefundTransactionModel>("Students/" + _newRefundTransaction.StudentId + "/AccountLedger/RefundTransactions", _newRefundTransaction);

            if (resultPost.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["REFUND_SAVED"]);
                await RefreshList();
                _isPaymentSourceSelected = false;
                _showRefundDetailPane = false;
                _showLedgerPane = true;
            }
            else
            {
                var errMsg = await resultPost.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], errMsg);
            }
        }

        #endregion

        /// <summary>
        /// Injected services; the raw HTTP calls go through named clients from _httpClientFactory.
        /// </summary>
        [Inject] private IAdvisorsService                       _advisorsService    { get; set; } = default!;
        [Inject] private IStudentsService                       _studentsService    { get; set; } = default!;
        [Inject] private IBankAccountsService                   _bankAccountService { get; set; } = default!;
        [Inject] private IJSRuntime                             _jsRuntime          { get; set; } = default!;
        [Inject] private ITransactionTypesService               _transactionTypeService { get; set; } = default!;
        [Inject] private ITermsService                          _termService            { get; set; } = default!;
        [Inject] private IUserProfileService                    _userProfileService     { get; set; } = default!;
        [Inject] private System.Net.Http.IHttpClientFactory     _httpClientFactory      { get; set; } = default!;

        private async Task HandleAddChargeButtonClick()
        {
            // Lookup lists are loaded first so the charge form's dropdowns are filled when the
            // pane appears.
            await SetupDropdownLists();
            _showPaymentDetailPane = false;
            _showLedgerPane        = false;
            // The user's "Term" preference defaults to "0"; when GetIntValue gives no value,
            // GetValueOrDefault makes the term 0.
            var term = await _userProfileService.GetPreferenceAsync("Term", "0");

            // A fresh model each time, so an earlier unsaved charge is dropped.
            _newChargeTransaction = new NewAccountChargeTransactionModel()
            {
                TermId              = term.GetIntValue().GetValueOrDefault(),
                TransactionDateTime = DateTime.Now,
                StudentId           = StudentId
            };
            _showChargeDetailPane = true;
            // Lets the charge pane render before its term dropdown is focused, as in the payment
            // pane.
            await Task.Delay(100);
            StateHasChanged();
            await _chargeTermDropDownRef.FocusAsync();
        }

        private void HandleCancelChargeButtonClick()
        {
            // Only the panes switch; the model is kept until the next open replaces it.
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
            // The payment defaults to the first bank account in name order, or 0 when the campus
            // has none.
            var bankAccount = _bankAccountsList.FirstOrDefault();
            _newPaymentTransaction = new NewAccountPaymentTransactionModel()
                                     {
                                         TermId              = term.GetIntValue().GetValueOrDefault(),
                                         TransactionDateTime = DateTime.Now,
                                         BankAccountId       = bankAccount == null ? 0 : bankAccount.Id,
                                         StudentId           = StudentId
                                     };
            _showPaymentDetailPane = true;
            // The short delay and re-render give the payment pane time to render, so the term dropdown
            // reference is the new pane's before it receives focus. Scheduled aid is loaded only
            // after focus, so the pane opens without waiting on that call.
            await Task.Delay(100);
            StateHasChanged();
            await _paymentTermDropDownRef.FocusAsync();
            await GetStudentScheduledAid();
        }

        private async Task GetStudentScheduledAid()
        {
            // The status is part of the request path; the whole array is replaced by the response.
            var status = "Scheduled";
            using var client = _httpClientFactory.CreateClient("FinancialAidAPI");
            var       response = await client.GetFromJsonAsync<StudentScheduledDisbursementsModel[]>($"Students/{StudentId}/FundSources/ScheduledDisbursements/{status}");
            _scheduledDisbursements = response!;
        }

        private async Task GetStudentPaidAid()
        {
            // Same request as for scheduled aid, with status "Paid", kept for refund filtering.
            var status = "Paid";
            using var client = _httpClientFactory.CreateClient("FinancialAidAPI");
            var       response = await client.GetFromJsonAsync<StudentScheduledDisbursementsModel[]>($"Students/{StudentId}/FundSources/ScheduledDisbursements/{status}");
            _paidDisbursements = response!;
        }

        private async Task HandlePostRefundButtonClick()
        {
            await SetupDropdownLists();
            // Every row of _data coded "P" is grouped by type name, taking type id and aid flag
            // from the first row of each group. For example Cash 50, Cash 30 and Pell 200 give two
            // rows: Cash 80 and Pell 200.
            _refundData = _data.Where(x => x.ChargeOrPayment == "P").GroupBy(x => x.TransactionTypeName)
                               .Select(s => new AccountTransactionModel()
                                            {
                                                TransactionTypeId   = s.FirstOrDefault()!.TransactionTypeId,
                                                TransactionTypeName = s.FirstOrDefault()!.TransactionTypeName,
                                                PaymentAmount       = s.Sum(y => y.PaymentAmount),
                                                IsFinancialAid      = s.FirstOrDefault()!.IsFinancialAid
                                            }).ToList();
            // No refund source is chosen yet when the pane opens.
            _isPaymentSourceSelected = false;
            _showChargeDetailPane    = false;
            _showPaymentDetailPane   = false;
            _showLedgerPane          = false;

            var term        = await _userProfileService.GetPreferenceAsync("Term", "0");
            // Same bank account default as the payment pane.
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
            // Paid disbursements are loaded after the pane is shown; HandleRefundItemEditClick
            // filters them.
            await GetStudentPaidAid();
        }

        private async Task HandleShowChangeLogButtonClick()
        {
            // Every other pane is hidden before the fetch, and the change log pane appears only
            // once the history has arrived.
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
            // Copies the chosen grouped payment row into the refund model; TotalPaymentAmount is
            // the group's summed payments.
            _isPaymentSourceSelected                               = true;
            _newRefundTransaction.RefundTypeId                     = item.TransactionTypeId;
            _newRefundTransaction.PaymentTypeName                  = item.TransactionTypeName;
            _newRefundTransaction.Description                      = $"{_loc["REFUND"]} - {item.TransactionTypeName}";
            _newRefundTransaction.TotalPaymentAmount               = item.PaymentAmount;
            _newRefundTransaction.StudentId                        = StudentId;
            _selectedRefund                                        = item;
            // Keeps paid disbursements with the same transaction code; with none, the row's
            // IsFinancialAid is cleared, and since item is the _refundData row itself, that row
            // stays changed until the refund pane opens again.
            _paidDisbursementsFiltered                             = _paidDisbursements.Where(x => x.TransactionCodeId == _selectedRefund.TransactionTypeId).ToArray();
            if (_paidDisbursementsFiltered.Count() <= 0) _selectedRefund.IsFinancialAid = false;
        }

        private void HandleCancelRefundButtonClick()
        {
            _isPaymentSourceSelected = false;
            _showRefundDetailPane    = false;
            _showLedgerPane          = true;
        }

        private void HandleCancelPaymentButtonClick()
        {
            _showPaymentDetailPane  = false;
            _showLedgerPane         = true;
            // Resets the payment type controls so the next payment starts without a chosen
            // transaction type.
            paymentTypeEnabled      = true;
            selectedTransTypeValue  = new SelectOptionModel();
        }

        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }

        private void HandleTransactionTypeChange(object value)
        {
            // Null is ignored; a value that does not parse to an int, or an id not among the
            // charge types, leaves the amount unchanged, and a type without a default amount sets
            // it to 0.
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
            // Relative path, resolved against the app's base URI by NavigationManager.
            _navigationManager.NavigateTo($"students/{StudentId}/accountstatement");
        }

        private async Task HandleExcelExport(GridAfterExcelExportEventArgs args)
        {
            // The student summary comes from the AcademicsAPI client, while the ledger itself
            // comes from the grid's own export.
            notifier.ShowInfo("Formatting Document for Export");
            using var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
            var studentResult = await httpClient
                .GetFromJsonAsync<StudentQueryResponseModel>($"Students/{StudentId}/summary"
                );

            // The exported workbook is copied into a new stream and imported so rows can be
            // inserted before it is written out again.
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

            // Labels go in row 2 and the student's values in row 3, across columns 0 to 4.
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

            // Applies the bold style added above to the value row.
            sheet.Cells[3, 0, 3, 4].SetStyleName("boldstyle");

            // Gives the moved header row, columns 0 to 6, a solid fill.
            sheet.Cells[5, 0, 5, 6].SetFill(new Telerik.Windows.Documents.Spreadsheet.Model.PatternFill(
                                                                                                        Telerik.Windows.Documents.Spreadsheet.Model.PatternType.Solid,
                                                                                                        Telerik.Documents.Media.Color.FromArgb(248, 248,
                                                                                                                                               248, 88),
                                                                                                        Telerik.Documents.Media.Colors.Transparent));

            sheet.Columns[0, 6].AutoFitWidth();
            using var outputStream = new MemoryStream();
            formatProvider.Export(workbook, outputStream);
            // The grid receives the rebuilt workbook through args.Stream in place of its own
            // export.
            args.Stream = outputStream;
            notifier.ShowSuccess("Export complete");
        }

        private async Task HandleEditTransaction(int id)
        {
            // The edit pane opens and the ledger reloads behind it.
            EditId          = id;
            _showPaymentDetailPane = false;
            _showLedgerPane = false;
            _showEditTrxPane = true;
            await RefreshList();
        }

        private void HandleVoidTransaction(int id)
        {
            // Only opens the dialog; the notes are cleared so earlier notes are not reused.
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
            // Only status 200 is read as a PostEntityResponse, whose IsSuccess decides the
            // message; any other status shows the raw response body.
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

            // The dialog closes and both ledger and advisor reload, whether the void succeeded or
            // not.
            _voidDialogVisible = false;
            await RefreshData();
        }

        private async Task OnEditTransactionClose()
        {
            // Returns to the ledger and reloads it, so changes made in the edit pane appear.
            _showLedgerPane = true;
            _showEditTrxPane = false;
            await RefreshList();
        }

        private async Task OpenReportClick(int accountLedgerTransactionId, int transactionNumber)
        {
            // Clears any earlier preview before the request, so a failure leaves nothing stale
            // shown.
            pdfPreviewViewVisible = false;
            _documentTitle = String.Empty;
            _fileContent = [];
            using var client   = _httpClientFactory.CreateClient("StudentAccountsAPI");
            var       response = await client.GetFromJsonAsync<PaymentReceiptModel>($"Students/{StudentId}/AccountLedger/PaymentTransactions/{accountLedgerTransactionId}/Receipt");
            // A response with Status false shows an error and leaves the preview hidden.
            if (response is { Status: false })
            {
                notifier.ShowError(_loc["WE_HAD_A_PROBLEM_GENERATING_THE_RECEIPT_PLEASE_TRY_AGAIN_LATER"]);
                return;
            }
            _documentTitle = transactionNumber.ToString();
            // The receipt arrives base64 encoded and is decoded into PDF bytes; the transaction
            // number becomes the title.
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
            // The value is cast to int; an id not among _advisorsData leaves the selection null.
            int id = (int)value;
            _studentAccountsAdvisor = _advisorsData.FirstOrDefault(x => x.Id == id);

        }

        async Task RemoveAdvisorHandler()
        {

            // Takes the first "account" advisor, primary or not, unlike RefreshAdvisor; with none,
            // nothing is sent and no message is shown.
            var advisor = _studentCurrentAdvisorList.FirstOrDefault(w => w.AdvisementArea == "account");
            if (advisor != null)
            {
                var response = await _studentsService.DeleteAdvisorAsync(StudentId, advisor.Id);
                // Only status 200 counts as removed; then the advisor selection reloads.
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
            // Sends the selected edit model with its PersonId; the model carries the "R" and
            // primary settings set at start-up.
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

        private void HandleGridStateChanged(GridStateEventArgs<AccountTransactionModel> args)
        {
            // Only sort changes recompute, so the running balance follows the grid's current
            // order. For example rows C 100 and P 40 sorted payment first give balances -40 and
            // 60.
            if (args.PropertyName == "SortDescriptors")
            {
                var state = args.GridState;
                List<IFilterDescriptor> descriptors = new List<IFilterDescriptor>(state.FilterDescriptors);
                // The search box filter is kept separately from the column filters in the grid state,
                // so it is added here to make the balance follow the rows actually shown; with an
                // empty search box there is none.
                if (state.SearchFilter != null)
                    descriptors.Add(state.SearchFilter);

                // No paging is set, so the balance runs across all matching rows, not just the
                // current page.
                var request = new DataSourceRequest()
                {
                    Filters = descriptors,
                    Groups = state.GroupDescriptors.ToList(),
                    Sorts = state.SortDescriptors.ToList()
                };

                DataSourceResult result = _data.ToDataSourceResult(request);

                // Grouped results hold groups rather than rows, so their rows are taken group by
                // group, in the order the grid shows them.
                var data = (result.Data as IEnumerable<AccountTransactionModel>) ?? GroupRows(result.Data);

                CalculateBalance(data);
            }
        }

        /// <summary>
        /// Flattens nested groups in order; groups A [r1, r2] and B [r3] give r1, r2, r3.
        /// </summary>
        private static IEnumerable<AccountTransactionModel> GroupRows(System.Collections.IEnumerable items) =>
            items.Cast<object>().SelectMany(item => item is AggregateFunctionsGroup group ? GroupRows(group.Items) : [(AccountTransactionModel)item]);

        private void CalculateBalance(IEnumerable<AccountTransactionModel> data)
        {
            // Running total: a charge adds ChargeAmount, any other row subtracts PaymentAmount.
            // For example C 100, P 30 and C 20 give 100, 70 and 90.
            decimal balance = 0;
            foreach (var item in data)
            {
                balance += (item.ChargeOrPayment == "C") ? item.ChargeAmount : item.PaymentAmount * -1;
                // The balance is written onto the matching row in _data by Id, so it lands on the
                // rows the grid binds; rows left out by a filter keep their earlier balance.
                var row = _data.FirstOrDefault(x => x.Id == item.Id);
                row.CalculatedBalance = balance;
            }
        }

        public async Task HandleTransactionOptionChanged(int newValue)
        {
            // Choosing the option already selected does not reload.
            if (_enrollmentOrOverallTransactionSelected == newValue)
                return;
            _enrollmentOrOverallTransactionSelected = newValue;
            await RefreshList();
        }

        void HandleShowVoidedTransactions()
        {        
            // Only flips the flag; nothing is reloaded and the totals do not change.
            _showVoidedTransactions = !_showVoidedTransactions;
        }
    }
}
