/*
 * Result starts as a new IsirResult, so it is not null by default.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class StudentIsir
{
    public string? WebsiteURL { get; set; }

    public IsirResult Result { get; set; } = new();
}
