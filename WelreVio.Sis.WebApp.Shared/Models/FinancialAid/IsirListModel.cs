namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

/// <summary>
/// One ISIR in a list; the first commit reads none of its members yet.
/// </summary>
public class IsirListModel
{
}
