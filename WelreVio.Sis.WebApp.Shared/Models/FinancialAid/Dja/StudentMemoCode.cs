namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

/// <summary>
/// Declares no members, so an instance carries no data.
/// </summary>
public class StudentMemoCode
{
}
