/*
 * Handles report records through the shared CRUD base, plus calls to generate a report from
 * preferences and to download a stored one by id.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class FvtGeReportsService : CrudServiceBase<FvtGeReportModel, FvtGeReportModel>, IFvtGeReportsService
{
    public FvtGeReportsService(IHttpClientFactory httpClientFactory)
        : base(httpClientFactory)
    { }

    public async Task<HttpResponseMessage> GenerateReportAsync(FvtGeReportPreferencesModel item)
    {
        return await this.HttpClient.PostAsJsonAsync(ControllerName + "/Report", item);
    }

    public async Task<HttpResponseMessage> DownloadReportAsync(int id)
    {
        // Uses PUT and repeats the id in the body as bcFvtGeReportId; the raw response is returned
        // for the caller to read.
        return await this.HttpClient.PutAsJsonAsync($"{ControllerName}/{id}/Download", new { bcFvtGeReportId = id });
    }
}
