/*
 * One year of an academic calendar, ordered by Sequence, with its length, terms and hours and the
 * number of disbursements for each kind of aid.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class AcademicCalendarYearModel
{
    public int Id { get; set; }

    public int Sequence { get; set; }

    public int Weeks { get; set; }

    public int Months { get; set; }

    public int WeeksOfNonEnrollment { get; set; }

    public int Terms { get; set; }

    public decimal Hours { get; set; }

    public int PellNumberDisbursements { get; set; }

    public int GrantNumberDisbursements { get; set; }

    public int LoansNumberDisbursements { get; set; }
}
