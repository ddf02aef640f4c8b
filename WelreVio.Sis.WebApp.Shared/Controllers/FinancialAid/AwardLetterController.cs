namespace WelreVio.Sis.WebApp.Shared.Controllers.FinancialAid;

/// <summary>
/// Injected by the student account page (StudentAccount.razor), which calls none of its members:
/// the page reads and writes through its services and named HTTP clients.
/// </summary>
public class AwardLetterController
{
}
