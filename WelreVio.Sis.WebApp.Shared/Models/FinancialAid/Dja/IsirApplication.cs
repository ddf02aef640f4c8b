/*
 * Carries the date an application was completed, as a non-nullable DateTime.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class IsirApplication
{
    public DateTime DateApplicationCompleted { get; set; }
}
