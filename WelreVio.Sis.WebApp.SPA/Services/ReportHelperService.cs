using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.SPA.Services;

/// <summary>
/// The report helper the student account page injects; the page calls none of its members.
/// </summary>
public class ReportHelperService : IReportHelperService
{
}
