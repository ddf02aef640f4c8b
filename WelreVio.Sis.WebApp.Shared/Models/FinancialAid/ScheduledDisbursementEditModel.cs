/*
 * Holds one scheduled disbursement for editing: its date, amount and status, plus optional links
 * to a term, a student academic year and a payment period.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class ScheduledDisbursementEditModel
{
    public int Id { get; set; }

    public DateTime ScheduledDate { get; set; }

    public decimal ScheduledAmount { get; set; }

    /// <summary>
    /// Typed as the ScheduledDisbursementStatus enum, not an int, despite the Id suffix.
    /// </summary>
    public ScheduledDisbursementStatus ScheduledDisbursementStatusId { get; set; }

    public int? TermId { get; set; }

    public string? TermCode { get; set; }

    public string? TermName { get; set; }

    public int? StudentAcademicYearId { get; set; }

    public int? PaymentPeriodId { get; set; }
}
