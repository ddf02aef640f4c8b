namespace WelreVio.Sis.WebApp.Shared.Services;

/// <summary>
/// Injected by the student account page (StudentAccount.razor), which calls none of its members:
/// the page opens its reports through the report viewer.
/// </summary>
public interface IReportHelperService
{
}
