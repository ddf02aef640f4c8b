/*
 * Application starts as a new object, so it is not null unless it is set to null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class IsirResult
{
    public IsirApplication Application { get; set; } = new();

    public decimal? PrimaryEFC { get; set; }

    public int DependencyStatus { get; set; }
}
