namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

/// <summary>
/// One ISIR in a list; no caller reads its members yet.
/// </summary>
public class IsirListModel
{
}
