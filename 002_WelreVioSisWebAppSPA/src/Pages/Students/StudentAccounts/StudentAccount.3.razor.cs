namespace WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Text.Json;
    using System.Threading.Tasks;
    using Telerik.Blazor.Components;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
    using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
    using WelreVio.Web.Shared.Framework;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.SignalR.Client;
    using Microsoft.Extensions.Configuration;
    using Microsoft.JSInterop;
    using Event = WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.Event;

    [Route("/students/{StudentId:int}/account")]
    [Route("/studentaccount")]
    [Layout(typeof(StudentLayout))]
    public partial class StudentAccount
    {
        #region Properties & Fields

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        [CascadingParameter]
        private bool isReadonly { get; set; }
        [Parameter]
        public int StudentId { get; set; }

        private bool _useInvoices { get; set; } = false; //change this flag to true to use the Invoices
        private string _exportFileName { get; set; } = "studentfirst-studentledger-export";
        string scheduledDisbursementGridClass { get; set; } = "schedGridHidden";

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

        private int EditId { get; set; }

        private int VoidId { get; set; }

        private bool _pageable { get; set; }

        private bool _showLedgerPane { get; set; }

        private bool _showChargeDetailPane { get; set; }

        private bool _showPaymentDetailPane { get; set; }

        private bool _showRefundDetailPane { get; set; }

        private bool _showChangeLogPane { get; set; }

        private bool _isPaymentSourceSelected { get; set; }

        private bool _showEditTrxPane { get; set; }

        private bool pdfPreviewViewVisible { get; set; }
        /// <summary>
        /// Gets or sets the TelerikPdf Viewer.
        /// </summary>
        public TelerikPdfViewer pdfViewerRef { get; set; }

        string _documentTitle { get; set; }
        byte[] _fileContent { get; set; }
        private bool paymentTypeEnabled { get; set; } = false;
        private bool hasMultipleEnrollments { get; set; } = false;
        private List<SelectOptionModel> _enrollentOrOverallTransactionOptions { get; set; }
        private int _enrollentOrOverallTransactionSelected { get; set; } = 1;

        private decimal? chargeSum { get; set; }
        private decimal? paymentSum { get; set; }

        int _studentId;

        private SelectOptionModel selectedTransTypeValue { get; set; }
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

        private bool _voidDialogVisible { get; set; } = false;
        private TelerikDialog _voidDialogRef { get; set; }
        private string _voidNotes { get; set; }

        private bool _showVoidedTransactions { get; set; } = false;

        #endregion

        #region Event Methods

        protected async override Task OnInitializedAsync()
        {
            // This remembers which student was loaded, so OnParametersSetAsync can tell a
            // navigation to a different student apart from an ordinary parameter refresh.
            _studentId = StudentId;
            var allAdvisors = await _advisorsService.GetListAsync();

            // Only advisors in the "account" area are kept. Each one is reshaped into an edit
            // model that replaces ("R") the student's primary account advisor, and duplicates by
            // Id are dropped because the service can return the same advisor more than once.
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

            paymentTypeOptions = new List<SelectOptionModel>()
            {
                new SelectOptionModel {Name= _loc["SCHEDULED_DISBURSEMENT_STUDENT_PAYMENT_PLAN"],Code="SchedulePaymentName"},
                new SelectOptionModel {Name= _loc["UNSCHEDULED_PAYMENT"],Code="UnschedulePaymentName"}
            };

            // The enrollment list decides whether the current-versus-all selector matters. With a
            // single enrollment, both options cover the same transactions.
            _programsList = await _studentsService.GetStudentEnrollments(StudentId);
            if (_programsList.Count > 1)
            {
                hasMultipleEnrollments = true;
            }
            _enrollentOrOverallTransactionOptions = new List<SelectOptionModel>() { new SelectOptionModel() { Id = 1, Name = _loc["SHOW_CURRENT_ENROLLMENT_TRANSACTIONS"] }, new SelectOptionModel() { Id = 2, Name = _loc["SHOW_TRANSACTIONS_FROM_ALL_ENROLLMENTS"] } };

            // This runs last because RefreshAdvisor matches against _advisorsData, which must
            // already be filled.
            await RefreshData();
        }
        protected async override Task OnParametersSetAsync()
        {
            // when navigating to another student
            if (_studentId != StudentId)
            {
                // When a different student is opened in the same component instance, every detail
                // pane is closed and the ledger is shown again. Otherwise a form left open for the
                // previous student would stay visible.
                _showChangeLogPane = false;
                _showChargeDetailPane = false;
                _showPaymentDetailPane = false;
                _showRefundDetailPane = false;
                _showEditTrxPane = false;
                _showLedgerPane = true;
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
            await RefreshList();
            await RefreshAdvisor();
        }
        private async Task RefreshAdvisor()
        {
            // The advisor is reset first so a student without a primary account advisor shows an
            // empty selection rather than the previous student's advisor. It can still end up null
            // if the primary advisor is not in _advisorsData.
            _studentAccountsAdvisor = new AdvisorEditModel();
            _studentCurrentAdvisorList = await _studentsService.GetStudentAdvisorsAsync(StudentId);

            // Only the primary advisor in the "account" area is shown, even when the student has
            // several advisors.
            var advisor = _studentCurrentAdvisorList.FirstOrDefault(w => w.AdvisementArea == "account" && w.IsPrimary);
            if (advisor != null)
            {
                _studentAccountsAdvisor = _advisorsData.FirstOrDefault(x => x.Id == advisor.Id);
            }
        }

        //Fires when we select student from dropdown and perform some action(Charge,payment,refund)
        private void OnSelect(IEnumerable<StudentScheduledDisbursementsModel> studentScheduledDisbursements, PostType postType)
        {
            // Only the first selected disbursement is used, and the rest are ignored.
            // SelectedItems is then narrowed to that one row so the grid selection matches what
            // was copied into the form.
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
                // TermId and PaymentPeriodId go through Convert.ToInt32, so a null source value
                // becomes 0 rather than throwing.
                _newPaymentTransaction.TermId = Convert.ToInt32(SelectedStudent.TermId);
                _newPaymentTransaction.StudentAcademicYearId = SelectedStudent.StudentAcademicYearId;
                _newPaymentTransaction.PaymentPeriodId = Convert.ToInt32(SelectedStudent.PaymentPeriodId);
            }
            if (postType is PostType.Refund)
            {
                // A refund records the scheduled disbursement id as its actual disbursement, and
                // the scheduled amount is used as the default refund amount.
                _newRefundTransaction.ActualDisbursementId = SelectedStudent.ScheduledDisbursementId;
                _newRefundTransaction.TermId = Convert.ToInt32(SelectedStudent.TermId);
                _newRefundTransaction.TransactionAmount = SelectedStudent.ScheduledAmount;
                _newRefundTransaction.FundSourceId = SelectedStudent.Id;
                _newRefundTransaction.StudentAcademicYearId = SelectedStudent.StudentAcademicYearId;
                _newRefundTransaction.PaymentPeriodId = Convert.ToInt32(SelectedStudent.PaymentPeriodId);
            }
            SelectedItems = new List<StudentScheduledDisbursementsModel>() { SelectedStudent };

            GetChildGridData();
        }

        //Get the Scheduled Disbursements data based on the student
        private void GetChildGridData()
        {
            if (scheduledDisbursementsList is null) scheduledDisbursementsList = new();
            scheduledDisbursementsList.Clear();
            // This filters by the fund source Id of the selected row, not by student, so the child
            // grid lists every scheduled disbursement of the same fund.
            scheduledDisbursementsList = _scheduledDisbursements.Where(students => students.Id == SelectedStudent.Id).ToList();
        }

        /// <summary>
        /// Gets Student data and the transactions associated with them from the API
        /// </summary>
        /// <returns></returns>
        private async Task RefreshList()
        {
            using var client = _httpClientFactory.CreateClient("StudentAccountsAPI");

            _student = await client.GetFromJsonAsync<StudentModel>("Students/" + StudentId);
            // The export file name includes the student's name with file-name-unsafe characters
            // replaced by "-", so each student's export gets a distinct name.
            _exportFileName = "studentfirst-studentledger-" + StringExtensions.CleanFileName(_student.Name, "-", true) + "-export";
            if (_enrollentOrOverallTransactionSelected == 1)
            {
                // Option Id 1 ("current enrollment") reads the Enrollment endpoint; any other
                // selection reads the full ledger across all enrollments. The selection is kept
                // across refreshes, so posting a transaction reloads the same view.
                _data = _data = await client.GetFromJsonAsync<List<AccountTransactionModel>>("Students/" + StudentId + "/AccountLedger/Transactions/Enrollment");
            }
            else
            {
                _data = _data = await client.GetFromJsonAsync<List<AccountTransactionModel>>("Students/" + StudentId + "/AccountLedger/Transactions");
            }

            // Paging turns on only above 15 rows, so a ledger of exactly 15 transactions shows on
            // one page without a pager.
            _pageable = _data.Count > 15 ? true : false;
            // The totals have to be recomputed from the freshly loaded _data before the grid is
            // rebound, or the footer would show sums from the previous student or view.
            CalculateTotals();
            CalculateBalance(_data);
            // GridRef is assigned only after the first render. Reaching this line before then
            // would throw.
            GridRef.Rebind();

            StateHasChanged();
        }

        //Calculate charges and charges and payments totals
        private void CalculateTotals()
        {
            //reset
            chargeSum = 0;
            paymentSum = 0;

            // Voided rows stay in _data for display but are left out of both sums. Every row that
            // is not "C" counts as a payment, so a row with any other or empty ChargeOrPayment
            // value adds its PaymentAmount. For example, charges of 500 and 200 with a voided 200
            // give chargeSum 500.
            foreach (var row in _data.Where(d => d.IsVoided == false))
            {
                //Calculate Total Charges
                if (row.ChargeOrPayment == "C")
                {
                    // The sums are nullable decimals, so a row with a null amount makes the
                    // running total null from that point on.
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
            // The lookup lists are fetched once per component instance. Navigating to another
            // student keeps the terms, transaction types and bank accounts already loaded,
            // including the bank accounts for the first student's campus.
            if (!_termsList.Any())
            {
                var t = await _termService.GetListAsync();
                _termsList = t.OrderBy(o => o.Name).ToList();

                var list = await _transactionTypeService.GetListAsync();

                _chargeTypesList = list.Where(w => String.Equals(w.ChargeOrPayment, "C")).OrderBy(o => o.Name).ToList();

                _paymentTypesList = list.Where(w => String.Equals(w.ChargeOrPayment, "P")).OrderBy(o => o.Name).ToList();

                // Search bank accounts on the student campus
                var result = await _bankAccountService.GetBankAccountsByCampusAsync(_student.CampusId, true);
                // Only the last four characters of the account number are shown. An account number
                // shorter than four characters makes Substring throw.
                _bankAccountsList = result.Select(x => new BankAccountListModel
                {
                    Name = x.Name + " - " + x.AccountNumber.ToString().Substring(x.AccountNumber.ToString().Length - 4),
                    Id = x.Id,
                }).OrderBy(o => o.Name).ToList();
            }
        }


        //This method will update list of Transaction Code drop down based on selected Payment Name from dropdown
        private void RefreshTransacationCodeList(object value)
        {
            // The "SchedulePaymentName" code shows the scheduled-disbursement grid and limits
            // payment codes to financial-aid types. Any other value hides the grid and allows only
            // non-aid types.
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
            using var client = _httpClientFactory.CreateClient("StudentAccountsAPI");
            // The student id in the URL comes from the form model, not from StudentId, so the
            // model must be set for the current student before it is submitted.
            HttpResponseMessage resultPost = await client.PostAsJsonAsync<NewAccountChargeTransactionModel>("Students/" + _newChargeTransaction.StudentId + "/AccountLedger/ChargeTransactions", _newChargeTransaction);

            if (resultPost.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["CHARGE_SAVED"]);
                _showChargeDetailPane = false;
                _showLedgerPane = true;
                // The ledger is reloaded only after a successful save. On failure the pane stays
                // open with the entered values and shows the API response body as the error
                // detail.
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

            HttpResponseMessage resultPost = await client.PostAsJsonAsync<NewAccountRefundTransactionModel>("Students/" + _newRefundTransaction.StudentId + "/AccountLedger/RefundTransactions", _newRefundTransaction);

            if (resultPost.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["REFUND_SAVED"]);
                // Unlike charges and payments, the refund reloads the list before it closes the
                // pane and clears the payment-source selection.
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
    }
}
