/*
 * Flattened row pairing one student payment period with the student academic year it belongs to,
 * carrying each one's Id, name, sequence number and start and end dates.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class StudentAcademicYearPaymentPeriodModel
{
    public int StudentAcademicYearId { get; set; }

    public string? StudentAcademicYearName { get; set; }

    public int StudentAcademicYearSequence { get; set; }

    public DateTime StudentAcademicYearStartDate { get; set; }

    public DateTime StudentAcademicYearEndDate { get; set; }

    public int StudentPaymentPeriodId { get; set; }

    public string? StudentPaymemtPeriodName { get; set; }

    public int StudentPaymentPeriodSequence { get; set; }

    public DateTime StudentPaymentPeriodStartDate { get; set; }

    public DateTime StudentPaymentPeriodEndDate { get; set; }
}
