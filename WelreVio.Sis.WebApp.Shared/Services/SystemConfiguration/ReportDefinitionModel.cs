namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

/// <summary>
/// One report: a report server definition or a custom report row.
/// </summary>
public class ReportDefinitionModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? ReportTitle { get; set; }

    public string? ReportPath { get; set; }

    public List<string> ParameterNames { get; set; } = new();

    public bool HasTermIdParameter { get; set; }

    public bool IsStandard { get; set; }

    public bool AddToReportingTools { get; set; }

    public bool AddToHomePage { get; set; }
}
