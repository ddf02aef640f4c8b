/*
 * Client for clearing house reports on the AcademicsAPI named client. It can list, create and
 * delete reports. It fills a report's student data, queries it with Telerik grid requests and
 * deletes it per program, per student or all at once. It also creates, downloads and deletes the
 * report file. Configurations are read and saved under a Configurations sub-route. Each call
 * returns the raw response or the deserialized model without checking the status, so callers
 * handle success and failure.
 */
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Net.Http.Json;
using Telerik.DataSource;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class ClearingHouseReportsService : IClearingHouseReportsService
{
    /// <summary>
    /// One client is created in the constructor and reused for every call for the lifetime of the
    /// service.
    /// </summary>
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Base route for all calls; it is set only here, so the ?? "" fallbacks below never apply.
    /// </summary>
    private readonly string ControllerName = "ClearingHouseReports";
    public ClearingHouseReportsService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient("AcademicsAPI");
    }

    public async Task<HttpResponseMessage> GenerateReportDataAsync(int id)
    {
        // PUT whose JSON body is only the id number, repeating the route value.
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{id}/Generate/Data", id);
    }

    public async Task<List<ClearingHouseReportModel>?> GetAsync()
    {
        // Null when the response body is JSON null; a non-success status throws from
        // GetFromJsonAsync.
        return await _httpClient.GetFromJsonAsync<List<ClearingHouseReportModel>>(ControllerName ?? "");
    }

    public async Task<ClearingHouseReportModel?> GetByIdAsync(int id)
    {
        return await _httpClient.GetFromJsonAsync<ClearingHouseReportModel>(ControllerName + $"/{id}");
    }


    public async Task<HttpResponseMessage?> PostAsync(ClearingHouseReportModel model)
    {
        return await _httpClient.PostAsJsonAsync(ControllerName ?? "", model);
    }

    public async Task<ClearingHouseConfigurationModel?> GetConfigurationByIdAsync(int id)
    {
        return await _httpClient.GetFromJsonAsync<ClearingHouseConfigurationModel>(ControllerName + $"/Configurations/{id}");
    }

    public async Task<List<ClearingHouseConfigurationModel>?> GetConfigurationListAsync()
    {
        return await _httpClient.GetFromJsonAsync<List<ClearingHouseConfigurationModel>>(ControllerName + "/Configurations");
    }

    public async Task<HttpResponseMessage> PostClearingHouseConfigurationAsync(ClearingHouseConfigurationModel model)
    {
        return await _httpClient.PostAsJsonAsync(ControllerName + $"/Configurations", model);
    }

    public async Task<HttpResponseMessage> PutClearingHouseConfigurationAsync(int id, ClearingHouseConfigurationModel model)
    {
        // The id in the route picks the configuration to replace.
        return await _httpClient.PutAsJsonAsync(ControllerName + $"/Configurations/{id}", model);
    }

    public async Task<HttpResponseMessage> ClearingHouseReportStudentQueryAsync(int id, DataSourceRequest request, CancellationToken ct)
    {
        // Posts the Telerik DataSourceRequest, which holds paging, sorting and filtering, and
        // passes the token so a cancelled grid read stops the request.
        return await _httpClient.PostAsJsonAsync($"{ControllerName}/{id}/Students/Query", request, ct);
    }

    public async Task<HttpResponseMessage> GenerateReportFileAsync(int id)
    {
        // Same shape as data generation, but aimed at the File route.
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{id}/Generate/File", id);
    }

    public async Task<HttpResponseMessage?> DeleteAsync(int id)
    {
        return await _httpClient.DeleteAsync($"{ControllerName}/{id}");
    }
    public async Task<HttpResponseMessage?> DeleteSingleStudentDataAsync(int id, int studentDataId)
    {
        return await _httpClient.DeleteAsync($"{ControllerName}/{id}/Students/{studentDataId}");
    }
    public async Task<HttpResponseMessage?> DeleteAllStudentDataAsync(int id)
    {
        // Uses the literal segment All where a single call would take a student data id.
        return await _httpClient.DeleteAsync($"{ControllerName}/{id}/Students/All");
    }
    public async Task<HttpResponseMessage> DownloadReportFileAsync(int id)
    {
        // Download is a PUT with the id as the body; the response is returned unread, so the
        // caller takes its content.
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{id}/Download", id);
    }

    public async Task<HttpResponseMessage?> DeleteReportFileAsync(int id)
    {
        return await _httpClient.DeleteAsync($"{ControllerName}/{id}/File");
    }

    public async Task<List<ClearingHouseReportStudentModel>?> GetStudentDataByIdAsync(int id)
    {
        // Plain list of a report's student rows, as opposed to the paged Query call.
        return await _httpClient.GetFromJsonAsync<List<ClearingHouseReportStudentModel>>(ControllerName + $"/{id}/Students");
    }

    public async Task<HttpResponseMessage?> DeleteSingleStudentProgramDataAsync(int id, int studentDataId, int programDataId)
    {
        // Deletes one program entry nested under one student row of one report.
        return await _httpClient.DeleteAsync($"{ControllerName}/{id}/Students/{studentDataId}/Programs/{programDataId}");
    }
}
