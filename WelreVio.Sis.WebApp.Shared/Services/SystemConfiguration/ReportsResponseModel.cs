namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

/// <summary>
/// The reports the report server holds.
/// </summary>
public class ReportsResponseModel
{
    public List<ReportDefinitionModel> ReportsList { get; set; } = new();
}
