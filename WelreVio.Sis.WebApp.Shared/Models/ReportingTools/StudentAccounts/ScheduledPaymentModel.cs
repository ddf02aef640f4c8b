/*
 * One scheduled payment of a payment plan, with its payment, principal and interest amounts,
 * remaining balance, date, status and the academic year and term names.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;

public class ScheduledPaymentModel
{
    /// <summary>
    /// The only non-nullable amount, so it defaults to 0.
    /// </summary>
    public decimal Balance { get; set; }

    public decimal? InterestAmount { get; set; }

    public decimal? PaymentAmount { get; set; }

    public decimal? PrincipalAmount { get; set; }

    public DateTime? ScheduledDate { get; set; }

    public string? Status { get; set; }

    public string? StatusName { get; set; }

    public string? StudentAcademicYearName { get; set; }

    public string? TermCode { get; set; }

    public string? TermName { get; set; }
}
