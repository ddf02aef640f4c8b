/*
 * Flat row of a payment plan report: the plan's name, fund, amounts, interest rate, payment count,
 * frequency and due dates with its scheduled payments, plus the student's enrollment dates,
 * credits, status, program, campus and advisors.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;

public class PaymentPlanQueryModel
{
    public string? AcademicsAdvisor { get; set; }

    public string? AdmissionsAdvisor { get; set; }

    public string? CampusCode { get; set; }

    public string? CampusName { get; set; }

    public string? CareerServicesAdvisor { get; set; }

    public DateTime? CompletionDate { get; set; }

    public decimal? CreditsComplete { get; set; }

    public decimal? CreditsTaking { get; set; }

    /// <summary>
    /// CurrentBalance, TotalAmount, StartDate and the first and next payment due dates are
    /// non-nullable, so when unset they default to 0 or DateTime.MinValue.
    /// </summary>
    public decimal CurrentBalance { get; set; }

    public DateTime? DateEnrolled { get; set; }

    public DateTime? DateSubmitted { get; set; }

    public int? Days { get; set; }

    public DateTime? ExpectedCompletionDate { get; set; }

    public DateTime? ExpectedStartDate { get; set; }

    public string? FinancialAidAdvisor { get; set; }

    public string? FirstName { get; set; }

    public DateTime FirstPaymentDueDate { get; set; }

    public string? FundName { get; set; }

    public decimal? InterestRate { get; set; }

    public string? InternationalAdvisor { get; set; }

    public DateTime? LastDateAttended { get; set; }

    public string? LastName { get; set; }

    public string? Name { get; set; }

    public DateTime NextPaymentDueDate { get; set; }

    public int? NumberOfPayments { get; set; }

    /// <summary>
    /// Named with its full StudentAccounts namespace, which this file does not import.
    /// </summary>
    public WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType PaymentFrequency { get; set; }

    public string? ProgramCode { get; set; }

    public string? ProgramName { get; set; }

    /// <summary>
    /// Starts empty, so a plan with no schedule has an empty list rather than null.
    /// </summary>
    public List<ScheduledPaymentModel> ScheduledPayments { get; set; } = new();

    public DateTime StartDate { get; set; }

    public string? StatusCode { get; set; }

    public string? StatusName { get; set; }

    public string? StudentAccountAdvisor { get; set; }

    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public DateTime? StudentStartDate { get; set; }

    public decimal TotalAmount { get; set; }
}
