using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;

/// <summary>
/// Reports are read through the "Reports" client, and custom report rows through the configuration
/// API client.
/// </summary>
public class ReportDefinitionsService : IReportDefinitionsService
{
    private readonly HttpClient _httpClient;
    private readonly HttpClient _configHttpClient;
    public ReportDefinitionsService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient("Reports");
        _configHttpClient = httpClientFactory.CreateClient("SystemConfigurationAPI");
    }

    /// <summary>
    /// Returns the list of available Telerik Report Server reports.
    /// </summary>
    public async Task<ReportsResponseModel> GetDefinitionsAsync()
    {
        var data = await _httpClient.GetFromJsonAsync<ReportsResponseModel>("Maintenance/Reports");

        foreach (var report in data.ReportsList)
        {
            // The comparison ignores case, so "TermId" and "termid" both set the flag.
            report.HasTermIdParameter = report.ParameterNames.Any(w => w.ToLower() == "termid");
        }
        return data;
    }

    /// <summary>
    /// Retrieves the Telerik Student reports.
    /// These reports have a parameter named "studentId" and no parameters other than
    /// "studentId", "termId" and "connectionStringParameter".
    /// </summary>
    /// <returns>The reports that qualify as student reports.</returns>
    public async Task<ReportsResponseModel> GetStudentReportDefinitionsAsync()
    {
        var reports = await GetDefinitionsAsync();

        var filtered = new ReportsResponseModel();
        foreach (var report in reports.ReportsList)
        {
            // A report qualifies only when it has studentId and no parameters other than
            // studentId, termId and connectionStringParameter, compared without case. For example,
            // parameters (StudentId, TermId) pass, but (studentId, year) do not.
            bool isStudent = report.ParameterNames.Contains("studentid", StringComparer.InvariantCultureIgnoreCase);

            if (isStudent)
            {
                foreach (var param in report.ParameterNames)
                {
                    var name = param.ToLower();

                    if (name is "studentid" or "termid" or "connectionstringparameter")
                        continue;

                    isStudent = false;
                    break;
                }

                if (isStudent) filtered.ReportsList.Add(report);
            }

        }

        return filtered;
    }

    /// <summary>
    /// Triggers the API to re-sync <c>custom_reports</c> on demand.
    /// </summary>
    public async Task RefreshCustomReportsAsync()
    {
        await _configHttpClient.PostAsJsonAsync("CustomReports/sync", new { });
    }

    /// <summary>
    /// Updates the visibility of a single custom report for the given location.
    /// </summary>
    public async Task SetReportVisibility(int id, string location, bool visible)
    {
        await _configHttpClient.PutAsJsonAsync(
            $"CustomReports/{id}/Visibility",
            new { Location = location, Visible = visible });
    }

    /// <summary>
    /// Returns the <c>custom_reports</c> rows.
    /// </summary>
    public async Task<ReportDefinitionModel[]?> GetCustomReportsAsync()
    {
        // Custom report rows come from the configuration API, not from the "Reports" client.
        return await _configHttpClient.GetFromJsonAsync<ReportDefinitionModel[]>("CustomReports");
    }

    /// <summary>
    /// Returns a single <c>custom_reports</c> row by id.
    /// </summary>
    public async Task<ReportDefinitionModel?> GetCustomReportAsync(int id)
    {
        // Fetches every custom report and filters them here, so each call downloads the whole
        // list.
        var all = await GetCustomReportsAsync();
        return all.FirstOrDefault(w => w.Id == id);
    }
}
