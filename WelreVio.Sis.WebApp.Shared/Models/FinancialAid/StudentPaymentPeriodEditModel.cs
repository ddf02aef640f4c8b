/*
 * One payment period of a student academic year for editing: its sequence number, date range,
 * Hours as a decimal and whole Weeks.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class StudentPaymentPeriodEditModel
{
    public int Id { get; set; }

    public int SequenceNumber { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public decimal Hours { get; set; }

    public int Weeks { get; set; }
}
