/*
 * Flat row of a funding report: one payment or award for a student with its amount, type, status,
 * scheduled date, academic year, payment period and term, plus campus, program, shift, student
 * status and advisor details.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;

public class FundingQueryModel
{
    public string? AcademicsAdvisor { get; set; }

    public string? AdmissionsAdvisor { get; set; }

    /// <summary>
    /// Nullable decimal, so a row without an amount has null rather than 0.
    /// </summary>
    public decimal? Amount { get; set; }

    public string? CampusCode { get; set; }

    public string? CampusName { get; set; }

    public string? CareerServicesAdvisor { get; set; }

    public DateTime? CompletionDate { get; set; }

    public DateTime? DateAdded { get; set; }

    public DateTime? ExpectedCompletionDate { get; set; }

    public string? FinancialAidAdvisor { get; set; }

    public string? FullName { get; set; }

    public string? InternationalAdvisor { get; set; }

    /// <summary>
    /// PaymentOrAward, Type and Status are free strings, not enums.
    /// </summary>
    public string? PaymentOrAward { get; set; }

    public string? ProgramCode { get; set; }

    public string? ProgramName { get; set; }

    public DateTime? ScheduledDate { get; set; }

    public string? ShiftCode { get; set; }

    public string? ShiftName { get; set; }

    public DateTime? StartDate { get; set; }

    public string? Status { get; set; }

    public string? StudenPaymentPeriod { get; set; }

    public string? StudentAcademicYear { get; set; }

    public string? StudentAccountAdvisor { get; set; }

    /// <summary>
    /// The only non-nullable field; every other field may be null.
    /// </summary>
    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? StudentStatusCode { get; set; }

    public string? StudentStatusName { get; set; }

    public string? TermCode { get; set; }

    public string? TermName { get; set; }

    public string? Type { get; set; }
}
