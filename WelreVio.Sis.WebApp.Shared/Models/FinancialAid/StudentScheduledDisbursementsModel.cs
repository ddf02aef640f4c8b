namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

/// <summary>
/// One financial-aid disbursement of a student's fund source, scheduled or paid (Students/{id}/FundSources/ScheduledDisbursements/{status}). Id is the fund source.
/// </summary>
public class StudentScheduledDisbursementsModel
{
    public int Id { get; set; }

    public int? ScheduledDisbursementId { get; set; }

    public string? FundName { get; set; }

    public string? AidYearName { get; set; }

    public DateTime ScheduledDate { get; set; }

    public decimal ScheduledAmount { get; set; }

    public int TransactionCodeId { get; set; }

    public string? StudentPaymentType { get; set; }

    public decimal? InterestAmount { get; set; }

    public decimal? PrincipalAmount { get; set; }

    public int? TermId { get; set; }

    public string? TermCode { get; set; }

    public int? StudentAcademicYearId { get; set; }

    public string? StudentAcademicYearName { get; set; }

    public int? PaymentPeriodId { get; set; }
}
