/*
 * Backs a Blazor page for adding or editing one student's payment plan, with a grid of its
 * scheduled payments. OnInitializedAsync first loads the plan types, the student's academic years
 * and the terms, then the template list with a "no template" entry at Id 0. It then either loads
 * the plan named by id and refreshes its saved rows, or sets defaults for a new plan.
 * HandleCalculateClick rebuilds _entity.ScheduledPayments from scratch, using equal payments from
 * the VisualBasic Financial functions or a split by template percentages, and steps due dates by
 * the payment frequency. SaveItem sends _entity to add or update, while HandleSaveUsingTemplate
 * sends a separate batch model built from the chosen template id.
 */
using System.Net;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts;

public partial class StudentPaymentPlanDetails
{
    /// <summary>
    /// These two codes are the values behind _calculateByList and _selectedCalculateBy.
    /// CalculateEqualPayments only checks for PaymentsAmountCode, so any other value, null
    /// included, runs number-of-payments mode.
    /// </summary>
    const string NumberOfPaymentsCode = "numberofpayments";
    const string PaymentsAmountCode = "paymentsamount";
	/// <summary>
	/// Route value used in every service call and in the navigation URLs back to the plan list.
	/// </summary>
	[Parameter]
    public int studentId { get; set; }

    /// <summary>
    /// When above 0, the plan with this id is loaded for editing. Otherwise the page starts a new
    /// plan with default dates and frequency.
    /// </summary>
    [Parameter]
    public int id { get; set; }

    [Inject]
    private IPaymentPlanTemplatesService _paymentPlanTemplatesService { get; set; }

    [Inject]
    private ITermsService _termService { get; set; } 
    
    [Inject]
    private WelreVio.Sis.WebApp.Shared.Services.FinancialAid.IStudentsService _studentFinancialAidService { get; set; }

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    
    [Inject]
    private WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.IStudentsService _service { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }
    
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    [CascadingParameter]
    bool isReadonly { get; set; }

    TelerikForm _form { get; set; } = new TelerikForm();

    /// <summary>
    /// The plan being edited. Every calculation writes into its ScheduledPayments, template changes
    /// overwrite its terms, and SaveItem sends it as a whole.
    /// </summary>
    private PaymentPlanModel _entity { get; set; } = new PaymentPlanModel();

    /// <summary>
    /// HandleSaveUsingTemplate copies the selected template id into this model before posting it.
    /// </summary>
    private BatchPaymentPlanSummaryModel Model { get; set;} = new BatchPaymentPlanSummaryModel();

    IEnumerable<SelectOptionModel> _paymentFrequencyList { get; set; } = new List<SelectOptionModel>();
    List<PaymentPlanTypeModel> _paymentPlanTypesList = new List<PaymentPlanTypeModel>();
    List<StudentAcademicYearDropDownModel> _studentAcademicYears = new List<StudentAcademicYearDropDownModel>();

    /// <summary>
    /// SetupDropDownLists fills this list in start-date order. Because GetTermId takes the first
    /// term whose range holds a date, the earliest-starting term wins when ranges overlap.
    /// </summary>
    List<TermListModel> _termList  = new List<TermListModel>();

    List<PaymentPlanTemplateModel> _templatesList { get; set; } = new List<PaymentPlanTemplateModel>();
    List<SelectOptionModel> _calculateByList { get; set; } = new List<SelectOptionModel>();

    

    List<SelectOptionModel> _paymentStatusList { get; set; } = new List<SelectOptionModel>();


    /// <summary>
    /// Rebind is called after each schedule rebuild so the grid redraws from the new
    /// ScheduledPayments list.
    /// </summary>
    TelerikGrid<PaymentPlanScheduledPaymentModel> gridRef { get; set; } = new TelerikGrid<PaymentPlanScheduledPaymentModel>();

    /// <summary>
    /// The template that HandleCalculateClick and CalculateCustomFinancing read. It is set when an
    /// existing plan loads and replaced on every template change.
    /// </summary>
    private PaymentPlanTemplateModel _selectedPaymentPlanTemplate { get; set; } = new PaymentPlanTemplateModel();
	private string cardTitle { get; set; }
	private int paymentFrequency { get; set; }

    private StringFilterOperator FilterOperator { get; set; }

    /// <summary>
    /// Holds NumberOfPaymentsCode or PaymentsAmountCode. It decides whether CalculateEqualPayments
    /// takes the payment count or the instalment amount as given.
    /// </summary>
    private string _selectedCalculateBy { get; set; }

    /// <summary>
    /// Returns to the student's plan list without a full page reload and without replacing the
    /// history entry.
    /// </summary>
    private void OnClear()
    {
       _navigationManager.NavigateTo($"/students/{studentId}/paymentplan/", false, false);
    }
	
    protected override async Task OnInitializedAsync()
    {
        // This must run before SetupScheduledPayments below, which reads the term and
        // academic-year lists to fill in missing ids.
        await SetupDropDownLists();

        _paymentFrequencyList = new List<SelectOptionModel>()
        {
            new SelectOptionModel() { Name = (string)_loc["DAYS"], Id = (int)PaymentFrequencyType.Days },
            new SelectOptionModel() { Name = (string)_loc["SEMI_MONTHLY"], Id = (int)PaymentFrequencyType.Semimonthly },
            new SelectOptionModel() { Name = (string)_loc["MONTHLY"], Id = (int)PaymentFrequencyType.Monthly },
            new SelectOptionModel() { Name = (string)_loc["QUARTERLY"], Id = (int)PaymentFrequencyType.Quarterly }
        };

        _paymentStatusList = new List<SelectOptionModel>()
        {
            new SelectOptionModel() { Name = (string)_loc["SCHEDULED"], Code = "S" },
            new SelectOptionModel() { Name = (string)_loc["PAID"], Code = "P" },
            new SelectOptionModel() { Name = (string)_loc["CANCELED"], Code = "C" }
        };

        _calculateByList = new List<SelectOptionModel>()
        {
            new SelectOptionModel() { Name = (string)_loc["NUMBER_OF_PAYMENTS"], Code = NumberOfPaymentsCode },
            new SelectOptionModel() { Name = (string)_loc["PAYMENTS_AMOUNT"], Code = PaymentsAmountCode }
        };

        _templatesList = await _paymentPlanTemplatesService.GetListAsync(true);

        // Id 0 matches the PaymentPlanTemplateId default for new plans. HandleCalculateClick
        // treats an id of 0 or less as "no template" and falls back to equal payments.
        _templatesList.Add(new PaymentPlanTemplateModel{
            Id = 0,
            Name = _loc["NO_TEMPLATE"],
            Code = "no_template"
        });

        // Sorting by Id puts the Id 0 entry first, as long as real template ids are positive.
        _templatesList = _templatesList.OrderBy(x => x.Id).ToList();

        // If an existing financing exists, change to it. Else leave the default
        if(id > 0) {
            _entity = await _service.GetStudentPaymentPlanAsync(studentId,id);
            // The stored template is loaded so a later recalculation can use its detail rows
            // without the user choosing it again.
            if(_entity.PaymentPlanTemplateId > 0)
            {
                _selectedPaymentPlanTemplate = await _paymentPlanTemplatesService.GetAsync( _entity.PaymentPlanTemplateId.GetValueOrDefault());
            }
            // The mode is inferred from which field is set, and NumberOfPayments wins if both are.
            // If neither is set, _selectedCalculateBy stays null, which calculation treats as
            // number-of-payments mode.
            if(_entity.NumberOfPayments.HasValue) {
                _selectedCalculateBy = NumberOfPaymentsCode;
            }
            else if(_entity.PaymentsAmount.HasValue) {
                _selectedCalculateBy = PaymentsAmountCode;
            }
            // Saved rows get their numbers, balances and missing term and academic-year ids here,
            // using the lists loaded above.
            SetupScheduledPayments();
        }
        else{
            // A new plan starts with all three dates set to today, monthly frequency, no template
            // and number-of-payments mode.
            _entity.StartDate = DateTime.Today;
            _entity.FirstPaymentDueDate = DateTime.Today;
            _entity.NextPaymentDueDate = DateTime.Today;
            _entity.PaymentFrequency = PaymentFrequencyType.Monthly;
            _entity.PaymentPlanTemplateId = 0;
            _selectedCalculateBy = NumberOfPaymentsCode;
        }
        cardTitle = id > 0 ? (string)_loc["EDIT_PAYMENT_PLAN"] : (string)_loc["ADD_NEW_PAYMENT_PLAN"];
        // Forces the grid to read the list again now that _entity may have been replaced by the
        // loaded plan.
        gridRef.Rebind();
    }

    /// <summary>
    /// Numbers the saved payments in ScheduledDate order and recomputes the running balance from
    /// TotalAmount. For example, a total of 1000 with principals 400 and 600 gives the first row
    /// 1000 to 600 and the second 600 to 0. A missing list becomes an empty one, so the loop does
    /// nothing.
    /// </summary>
    private void SetupScheduledPayments(){

        if(_entity.ScheduledPayments == null)
        {
            _entity.ScheduledPayments =  new List<PaymentPlanScheduledPaymentModel>();
        }
        // The counter is a double because PaymentNumber is assigned a double here, just as the
        // loop counter c is in CalculateEqualPayments.
        var counter = 1.0;
        var balance = _entity.TotalAmount;
        foreach(var payment in _entity.ScheduledPayments.OrderBy(o => o.ScheduledDate))
        {
            payment.PaymentNumber = counter++;
            payment.BeginningBalance = balance;
            payment.EndingBalance = balance - payment.PrincipalAmount;
            balance -= payment.PrincipalAmount;
            // Only ids of 0 or less are replaced. Positive ids already on the row are kept.
            payment.TermId = GetTermId(payment);
            payment.StudentAcademicYearId = GetAcademicYear(payment);
        }
    }

	

    private async Task SetupDropDownLists()
    {
        _paymentPlanTypesList = (await _service.GetPaymentPlanTypeAsync(true)).ToList();
		// Academic years come from the student's financial-aid record. Each dropdown label shows
		// the sequence number and the short start date.
		var currentAy = await _studentFinancialAidService.GetAsync(studentId);
		var academicYearsList = currentAy.StudentAcademicYears;

        _studentAcademicYears = academicYearsList.Select(x => new StudentAcademicYearDropDownModel()
        {
           Id = x.Id,
           Name = "AY: " + x.StudentAcademicYearSequence.ToString() + " | Start Date: " + x.StartDate.ToShortDateString(),
           StudentAcademicYearSequence = x.StudentAcademicYearSequence,
           StartDate = x.StartDate,
           EndDate = x.EndDate
        }).ToList();

        // Terms with TermType "A" are dropped, and the rest are sorted by start date before being
        // appended to _termList.
        var terms = (await _termService.GetListAsync())
                    .Where(w => w.TermType != "A")
                    .OrderBy(o => o.StartDate)
                    .Select(x => new TermListModel
                    {
                        Id = x.Id,
                        Code = x.Code,
                        Name = x.Name,
                        StartDate = x.StartDate,
                        EndDate = x.EndDate
                    })
                    .ToList();
        terms.ForEach(x =>
        {
            _termList.Add(x);
        });
	}
    /// <summary>
    /// Grid update handler. It finds the edited row by PaymentNumber and copies back only the
    /// academic year, term, status and scheduled date, so amounts and balances cannot change here.
    /// If no row matches, nothing is updated.
    /// </summary>
    void UpdateDisbursementItem(GridCommandEventArgs args)
    {
        var paymentToUpdate = args.Item as PaymentPlanScheduledPaymentModel;

        var itemToUpdate = _entity.ScheduledPayments.FirstOrDefault(w => w.PaymentNumber == paymentToUpdate.PaymentNumber);
        if (itemToUpdate != null)
        {
            itemToUpdate.StudentAcademicYearId = paymentToUpdate.StudentAcademicYearId;
            itemToUpdate.TermId = paymentToUpdate.TermId;
            itemToUpdate.Status = paymentToUpdate.Status;
            itemToUpdate.ScheduledDateTime = paymentToUpdate.ScheduledDateTime;
        }
    }

    /// <summary>
    /// A positive TermId is kept. Otherwise it returns the Id of the first term whose start-to-end
    /// range, inclusive, contains ScheduledDateTime, or 0 when no term does.
    /// </summary>
    private int GetTermId(PaymentPlanScheduledPaymentModel payment)
    {
        var selectedTerm = new TermListModel();
        if (payment.TermId <= 0 )
        {
            selectedTerm = _termList.Where(terms => payment.ScheduledDateTime >= terms.StartDate && payment.ScheduledDateTime <= terms.EndDate).FirstOrDefault();
            if(selectedTerm is null)
            {
                return 0;
            }
            return selectedTerm.Id;
        }
        return payment.TermId;
    }

    /// <summary>
    /// Works like GetTermId but over the student's academic years, in the order the financial-aid
    /// service returned them, with 0 when no year contains the date.
    /// </summary>
    private int GetAcademicYear(PaymentPlanScheduledPaymentModel payment)
    {
        var selectedAcademicYear = new StudentAcademicYearDropDownModel();
        if (payment.StudentAcademicYearId <= 0 )
        {
            selectedAcademicYear = _studentAcademicYears.Where(academicYear => payment.ScheduledDateTime >= academicYear.StartDate && payment.ScheduledDateTime <= academicYear.EndDate).FirstOrDefault();
            if(selectedAcademicYear == null)
            {
                return 0;
            }
            return selectedAcademicYear.Id;
        }
        return payment.StudentAcademicYearId;
    }

    /// <summary>
    /// Stores the selected frequency value as a raw int in paymentFrequency.
    /// </summary>
    void HandleGroupByChange(int value)
    {
        paymentFrequency = value;
    }

    async Task SaveItem()
    {
        //update NextPaymentDueDate with FirstPaymentDueDate if the value is empty or out of range
        if(_entity.NextPaymentDueDate < _entity.FirstPaymentDueDate)
        {
            _entity.NextPaymentDueDate = _entity.FirstPaymentDueDate;
        }

        // Days is set from the frequency before saving: 15 for semimonthly, 30 for monthly and 91
        // for quarterly. For the Days frequency, the Days value already on the plan is sent
        // unchanged.
        switch (_entity.PaymentFrequency)
        {
            case PaymentFrequencyType.Semimonthly:
                _entity.Days = 15;
            break;
            case PaymentFrequencyType.Monthly:
                _entity.Days = 30;
            break;
            case PaymentFrequencyType.Quarterly:
                _entity.Days = 91;
            break;
        }
        
        HttpResponseMessage response;
        // A positive Id means the plan already exists and is updated. Otherwise it is added.
        if (_entity.Id > 0)
        {
            response = await _service.UpdateStudentPaymentPlanRequest(studentId,_entity);
        }
        else
        {
            response = await _service.AddStudentPaymentPlanRequest(studentId,_entity);
        }
        // Only 200 and 201 count as success. Any other status, including other 2xx codes, shows
        // the response body in the error notification.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["PAYMENT_PLAN_SAVED"]);
            _navigationManager.NavigateTo($"/students/{studentId}/paymentplan/", false, false);
        }
        else
        {
            var content = await response.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", content);
        }
    }

    /// <summary>
    /// if there is a schedule template then parse it into the payment plan scheduled payments
    ///     else calculate
    /// </summary>
    private void HandleCalculateClick()
    {
        // If a template id is set but no template object is held, nothing is calculated. A
        // template without detail rows falls back to equal payments, the same as choosing no
        // template.
        if(_entity.PaymentPlanTemplateId > 0)
        {
            if(_selectedPaymentPlanTemplate != null)
            {
                if(!_selectedPaymentPlanTemplate.PaymentPlanTemplateDetails.Any())
                {
                    CalculateEqualPayments();
                }
                else
                {
                    CalculateCustomFinancing();
                }
            }
        }
        else{
            CalculateEqualPayments();
        }
    }

    /// <summary>
    /// Replaces the whole schedule. It takes the count and amount from the current mode, fills each
    /// row's principal and interest, and advances the due date by the frequency.
    /// </summary>
    private void CalculateEqualPayments()
    {
        _entity.ScheduledPayments =  new List<PaymentPlanScheduledPaymentModel>();

// calculatorstuff
        DateOnly currentDate = DateOnly.FromDateTime(_entity.FirstPaymentDueDate);
        // This is true when the first due date is the last day of its month, because the next day
        // falls in another month. The date steps below then keep later dates at month end.
        var isFirstPaymentMonth = currentDate.AddDays(1).Month != currentDate.Month;
        // A first date on the 30th of a 30-day month sets both flags. Every branch below checks
        // isFirstPaymentMonth first, so month-end handling wins.
        var is30thPaymentMonth = currentDate.Day == 30;
        // The divisor is the number of periods per year, used to turn the annual percentage rate
        // into a rate per period. The Days frequency uses 365 / Days.Value, so Days must be set
        // for that frequency.
        var divisor = 12.0;

        switch(_entity.PaymentFrequency){
            
            case PaymentFrequencyType.Semimonthly:
                divisor = 24;
                break;
            case PaymentFrequencyType.Quarterly:
                divisor = 4;
                break;
            case PaymentFrequencyType.Days:
                divisor = 365 / (_entity.Days.Value);
                break;
            default:
                divisor = 12;
                break;
        }

        //calculate for dollars
        var numberOfPayments = 0;
        var amountIfRoundOff = 0.0;
        var paymentAmount = 0.0;

        // In amount mode, the whole number of instalments becomes the count and the leftover
        // becomes a separate final row. For example, a total of 1000 with instalments of 300 gives
        // 3.333 instalments: 3 payments and a round-off of about 100.
        if(_selectedCalculateBy == PaymentsAmountCode)
        {    
            var times = (_entity.TotalAmount / _entity.PaymentsAmount.GetValueOrDefault());
            var wholeNumber = Math.Truncate(times);
            var decimalValue =  times - wholeNumber;
            amountIfRoundOff = (decimalValue * _entity.PaymentsAmount.GetValueOrDefault());
            numberOfPayments = Convert.ToInt32(wholeNumber);
            // Interest here is a flat percent of each instalment, e.g. 5% of 300 gives a shown
            // payment of 315. The principal column is the instalment and the interest column is
            // this flat amount.
            var interestAmount = (_entity.InterestRate * _entity.PaymentsAmount.GetValueOrDefault()) / 100;
            paymentAmount = _entity.PaymentsAmount.GetValueOrDefault() + interestAmount; 

        }
        //calcluate for number of payments
        else{
            // In number-of-payments mode, Pmt gives the level payment for the total over the count
            // at the per-period rate. With a 0% rate, a total of 1000 over 4 payments gives 250
            // each.
            numberOfPayments = _entity.NumberOfPayments.GetValueOrDefault();
            paymentAmount =  Microsoft.VisualBasic.Financial.Pmt((_entity.InterestRate /100) / divisor, numberOfPayments, -_entity.TotalAmount);
        }
        // The running balance that each row starts from and that its principal reduces.
        var total = _entity.TotalAmount;

        // c is declared outside the loop so that, after the loop, it equals the count plus one.
        // That value numbers the round-off row.
        double c=1;
        for (c = 1; c <= numberOfPayments; c++)
        {
            // In number-of-payments mode, PPmt and IPmt amortize the full TotalAmount over
            // numberOfPayments. Over all rows, principal sums to the total, and each row's
            // principal plus interest equals the Pmt amount.
            double princ = Microsoft.VisualBasic.Financial.PPmt((_entity.InterestRate / 100) / divisor, c, numberOfPayments,- _entity.TotalAmount);
            double intr =  Microsoft.VisualBasic.Financial.IPmt((_entity.InterestRate / 100) / divisor, c,numberOfPayments,- _entity.TotalAmount); 
            // Amount mode replaces the amortized figures with the fixed instalment as principal
            // and the flat interest as the rest of the shown payment.
            if(_selectedCalculateBy == PaymentsAmountCode)
            {
                princ = _entity.PaymentsAmount.GetValueOrDefault();
                intr = paymentAmount - princ;
            }

            // EndingBalance is clamped at 0 so that rounding drift on the last row does not show a
            // small negative balance.
            _entity.ScheduledPayments.Add(new PaymentPlanScheduledPaymentModel(){
                BeginningBalance = total,
                ScheduledDate = currentDate,
                PaymentAmount = paymentAmount,
                EndingBalance = total - princ < 0 ? 0 : total - princ,
                PrincipalAmount = princ,
                InterestAmount = intr,
                Status = "S",
                StatusName = "Scheduled",
                PaymentNumber = c
            });
            total -= princ;

            // Due-date step. The Days frequency adds Days, and quarterly adds three months,
            // keeping month end when the first date was a month end.
            switch(_entity.PaymentFrequency){
                
                case PaymentFrequencyType.Days:
                    currentDate = currentDate.AddDays(_entity.Days.GetValueOrDefault());
                    break;
                case PaymentFrequencyType.Semimonthly:
                    // Starting from a month end, the steps alternate +15 days and +1 month -15
                    // days. The 31st of one month goes to the 15th of the next, and then back to
                    // that month's last day.
                    if(isFirstPaymentMonth)
                    {
                        if(currentDate.Day != 15)
                        {
                            currentDate = currentDate.AddDays(15);
                        }
                        else
                        {
                            currentDate = currentDate.AddMonths(1).AddDays(-15);
                        }
                    }
                    else if (is30thPaymentMonth)
                    {
                        // Starting from the 30th, the steps go to the 15th of the next month and
                        // then back 15 days. If that lands on a 31st, it moves to the 30th.
                        if(currentDate.Day == 15)
                        {
                            currentDate = currentDate.AddMonths(1).AddDays(-15);
                            if(currentDate.Day == 31)
                            {
                                currentDate = currentDate.AddDays(-1);
                            }
                        }
                        else
                        {
                            var date = currentDate.AddMonths(1);
                            currentDate = new DateOnly(date.Year,date.Month,15);
                            }
                    }
                    else if(currentDate.Day < 15)
                    {
                        currentDate = currentDate.AddDays(15);
                    }
                    else{

                        currentDate = currentDate.AddMonths(1).AddDays(-15);
                    }
                    break;
                case PaymentFrequencyType.Monthly:
                    if(isFirstPaymentMonth)
                    {
                        // Stepping through the next day keeps month end. The last day of January
                        // goes to February 1, then March 1, and back to the last day of February.
                        currentDate = currentDate.AddDays(1).AddMonths(1).AddDays(-1);
                    }
                    else if(is30thPaymentMonth)
                    {
                        // AddMonths clamps the 30th to February's last day, which is left as it
                        // is. The next step, from the 28th to March 28, is reset to the 30th
                        // because the month is not February.
                        currentDate = currentDate.AddMonths(1);
                        if(currentDate.Day == 31)
                        {
                            currentDate = currentDate.AddDays(-1);
                        }
                        if(currentDate.Day < 30  && currentDate.Month != 2)
                        {
                            currentDate = new DateOnly(currentDate.Year, currentDate.Month, 30);
                        }
                    }
                    else
                    {
                        currentDate = currentDate.AddMonths(1);
                    }
                    break;
                case PaymentFrequencyType.Quarterly:
                    if(isFirstPaymentMonth)
                    {
                        currentDate = currentDate.AddDays(1).AddMonths(3).AddDays(-1);
                    }
                    else
                    {
                        currentDate = currentDate.AddMonths(3);
                    }
                    break;
            }
        }
        
        // The fractional remainder from amount mode becomes a last row with zero principal and
        // interest and an ending balance of 0, numbered c.
        if(amountIfRoundOff > 0)
        {
            _entity.ScheduledPayments.Add(new PaymentPlanScheduledPaymentModel(){
                BeginningBalance = total,
                ScheduledDate = currentDate,
                PaymentAmount = amountIfRoundOff,
                EndingBalance = 0,
                PrincipalAmount = 0,
                InterestAmount = 0,
                Status = "S",
                StatusName = "Scheduled",
                PaymentNumber = c
            });
        }
                // The schedule is reassigned as a new list before the grid is rebound and the
                // component rendered again.
                var payments = _entity.ScheduledPayments.ToArray();
                _entity.ScheduledPayments = payments.ToList();

                gridRef.Rebind();
                StateHasChanged();
    }
/// <summary>
/// distribute the total amount of the payment plan into schedule with the percentages of the template
// it should also have the same number of payments of the template
/// </summary>
    private void CalculateCustomFinancing(){

        // Rebuilds the schedule from scratch. The template's detail rows set how many payments
        // there are and what share of the totals each one gets.
        _entity.ScheduledPayments =  new List<PaymentPlanScheduledPaymentModel>();
    // calculatorstuff
        DateOnly currentDate = DateOnly.FromDateTime(_entity.FirstPaymentDueDate);
        var isFirstPaymentMonth = currentDate.AddDays(1).Month != currentDate.Month;
        var is30thPaymentMonth = currentDate.Day == 30;
        // The payment count for the amortization totals comes from the plan, which
        // HandleTemplateChange sets from the template. The number of rows comes from the
        // template's details.
        var numberOfPayments = _entity.NumberOfPayments.GetValueOrDefault();
        var divisor = 12.0;
        

        
        switch(_entity.PaymentFrequency){
            
            case PaymentFrequencyType.Semimonthly:
                divisor = 24;
                break;
            case PaymentFrequencyType.Quarterly:
                divisor = 4;
                break;
            case PaymentFrequencyType.Days:
                divisor = 365 / _entity.Days.Value;
                break;
            default:
                divisor = 12;
                break;
        }
        // Pmt, GetTotalPrincipal and GetTotalInterest use the same rate, count and total, so
        // totalPayment equals totalPrincipal plus totalInterest up to rounding.
        var paymentAmount =  Microsoft.VisualBasic.Financial.Pmt((_entity.InterestRate /100) / divisor, numberOfPayments, -_entity.TotalAmount);
        var totalPrincipal = GetTotalPrincipal( divisor, _entity.InterestRate,  numberOfPayments,  _entity.TotalAmount);
        //calculate for dollars
        var totalInterest = GetTotalInterest(divisor,_entity.InterestRate,  numberOfPayments,  _entity.TotalAmount);
        var totalPayment = paymentAmount * numberOfPayments;

        var total = _entity.TotalAmount;
        var counter = 1;

        foreach( var detail in _selectedPaymentPlanTemplate.PaymentPlanTemplateDetails)
        {

            // Each detail's Percentage takes that share of every total. For example, a total of
            // 1200 at 0% over 12 payments gives a 25% row a payment of 300, principal of 300 and
            // interest of 0. If the percentages do not add up to 100, the rows will not add up to
            // the totals.
            var paymentAmt = totalPayment * ((double)detail.Percentage / 100);
            var principalAmt = totalPrincipal * ((double)detail.Percentage / 100);
            var interestAmt = totalInterest * ((double)detail.Percentage / 100);

            _entity.ScheduledPayments.Add(new PaymentPlanScheduledPaymentModel(){
                BeginningBalance = total,
                ScheduledDate = currentDate,
                PaymentAmount = paymentAmt,
                EndingBalance = total - principalAmt < 0 ? 0 : total - principalAmt,
                PrincipalAmount = principalAmt,
                InterestAmount = interestAmt, // this would be interest
                Status = "S",
                StatusName = "Scheduled",
                PaymentNumber = counter
            });
            total -= principalAmt;
            counter++;
            // Uses the same due-date stepping as CalculateEqualPayments, including the month-end
            // and 30th rules.
            switch(_entity.PaymentFrequency){
                
                case PaymentFrequencyType.Days:
                    currentDate = currentDate.AddDays(_entity.Days.GetValueOrDefault());
                    break;
                case PaymentFrequencyType.Semimonthly:
                    if(isFirstPaymentMonth)
                    {
                        if(currentDate.Day != 15)
                        {
                            currentDate = currentDate.AddDays(15);
                        }
                        else
                        {
                            currentDate = currentDate.AddMonths(1).AddDays(-15);
                        }
                    }
                    else if (is30thPaymentMonth)
                    {
                        if(currentDate.Day == 15)
                        {
                            currentDate = currentDate.AddMonths(1).AddDays(-15);
                            if(currentDate.Day == 31)
                            {
                                currentDate = currentDate.AddDays(-1);
                            }
                        }
                        else
                        {
                            var date = currentDate.AddMonths(1);
                            currentDate = new DateOnly(date.Year,date.Month,15);
                            }
                    }
                    else if(currentDate.Day < 15)
                    {
                        currentDate = currentDate.AddDays(15);
                    }
                    else{

                        currentDate = currentDate.AddMonths(1).AddDays(-15);
                    }
                    break;
                case PaymentFrequencyType.Monthly:
                    if(isFirstPaymentMonth)
                    {
                        currentDate = currentDate.AddDays(1).AddMonths(1).AddDays(-1);
                    }
                    else if(is30thPaymentMonth)
                    {
                        currentDate = currentDate.AddMonths(1);
                        if(currentDate.Day == 31)
                        {
                            currentDate = currentDate.AddDays(-1);
                        }
                        if(currentDate.Day < 30  && currentDate.Month != 2)
                        {
                            currentDate = new DateOnly(currentDate.Year, currentDate.Month, 30);
                        }
                    }
                    else
                    {
                        currentDate = currentDate.AddMonths(1);
                    }
                    break;
                case PaymentFrequencyType.Quarterly:
                    if(isFirstPaymentMonth)
                    {
                        currentDate = currentDate.AddDays(1).AddMonths(3).AddDays(-1);
                    }
                    else
                    {
                        currentDate = currentDate.AddMonths(3);
                    }
                    break;
            }
        }
            var payments = _entity.ScheduledPayments.ToArray();
            _entity.ScheduledPayments = payments.ToList();

            gridRef.Rebind();
            StateHasChanged();
    }
    /// <summary>
    /// Success needs both an HTTP success status and IsSuccess in the returned JSON. A false
    /// IsSuccess shows a generic failure message without details.
    /// </summary>
    private async Task HandleSaveUsingTemplate()
    {
        Model.PaymentPlanTemplateId = _entity.PaymentPlanTemplateId.GetValueOrDefault();
        var response = await _service.AddStudentPaymentPlanUsingTemplate(studentId, Model);
        if (response.IsSuccessStatusCode)
        {
            var responseModel = await response.Content.ReadFromJsonAsync<BatchPaymentPlanResponseModel>();
            if(responseModel.IsSuccess){
                notifier.ShowSuccess(_loc["PAYMENT_PLAN_SAVED"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else{
                notifier.ShowError(_loc["SAVE_FAILED"]);
            }
        }
        else
        {
            var content = await response.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", content);
        }
    }

	/// <summary>
/// when the template changes we need to update the default for all of the payment plan info
/// </summary>
/// <param name="value"></param>
/// <returns></returns>
private async Task HandleTemplateChange(object value)
{
    // The template is reset before the lookup. Choosing "no template" or a non-int value leaves an
    // empty template, leaves the plan fields as they were and skips recalculation.
    _selectedPaymentPlanTemplate = new PaymentPlanTemplateModel();
    var typedValue = value is int intValue ? intValue : 0;

    if (typedValue > 0)
    {
        _selectedPaymentPlanTemplate = await _paymentPlanTemplatesService.GetAsync(typedValue);

        // The template's defaults overwrite the plan's fund, rate, fee, frequency, days and
        // payment count. The calculation mode and PaymentsAmount are left as they were.
        _entity.FundId = _selectedPaymentPlanTemplate.FundId;
        _entity.InterestRate = _selectedPaymentPlanTemplate.InterestRate;
        _entity.SetupFee = _selectedPaymentPlanTemplate.SetupFee;
        _entity.PaymentFrequency = _selectedPaymentPlanTemplate.PaymentFrequency;
        _entity.Days = _selectedPaymentPlanTemplate.Days;
        _entity.NumberOfPayments = _selectedPaymentPlanTemplate.NumberOfPayments;

        // Recalculates at once, so a template with detail rows produces a percentage split and one
        // without them produces equal payments.
        HandleCalculateClick();
    }

}

    /// <summary>
    /// Sums PPmt over periods 1 through numberOfPayments, which amortizes the whole total, and
    /// returns 0 when the count is 0.
    /// </summary>
    private double GetTotalPrincipal(double divisor, double interestRate, int numberOfPayments, double total)
    {
        double c=1;
        var totalPrincipal =0.0;
        for (c = 1; c <= numberOfPayments; c++)
        {
            
            totalPrincipal += Microsoft.VisualBasic.Financial.PPmt((interestRate / 100) / divisor, c, numberOfPayments,- total);
        }
        return totalPrincipal;
    }

    /// <summary>
    /// Sums IPmt over the same periods with the same arguments as GetTotalPrincipal, giving the
    /// plan's total interest.
    /// </summary>
    private double GetTotalInterest(double divisor, double interestRate, int numberOfPayments, double total)
    {
        double c=1;
        var totalInterest =0.0;
        for (c = 1; c <= numberOfPayments; c++)
        {

            totalInterest +=Microsoft.VisualBasic.Financial.IPmt((interestRate / 100) / divisor, c,numberOfPayments,- total);  
        }
        return totalInterest;
    }

    /// <summary>
    /// Clears the field that belongs to the other mode, so only one of NumberOfPayments and
    /// PaymentsAmount stays set. OnInitializedAsync relies on this to infer the mode when a plan is
    /// reloaded.
    /// </summary>
    async Task HandleCalculateByChange(object value)
        {
            _selectedCalculateBy = value.ToString();
            if(_selectedCalculateBy == NumberOfPaymentsCode)
            {
                _entity.PaymentsAmount = null;
            }
            else{
                _entity.NumberOfPayments = null;
            }
            StateHasChanged();
        }
}
