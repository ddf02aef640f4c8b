/*
 * Wraps the SSCR process endpoints of the academics API in typed calls. Reads come back as
 * deserialized models. Writes, downloads, regeneration and deletes return the raw
 * HttpResponseMessage, so callers check the status themselves. Every URL is built from one route
 * prefix and sent through one named client. Error-correction reads are the only place that adds
 * local data: they attach matching error-code entries from the constant lists to each returned
 * row.
 */
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Net.Http.Headers;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class SSCRProcessesService(IHttpClientFactory httpClientFactory, IAcademicsConstantLists academicsConstantLists) : ISSCRProcessesService
{
    /// <summary>
    /// Created once per service instance; every relative URL below resolves against this named
    /// client's base address.
    /// </summary>
    private readonly HttpClient _httpClient = httpClientFactory.CreateClient("AcademicsAPI");
    private readonly IAcademicsConstantLists _academicsConstantLists = academicsConstantLists;
    private readonly string ControllerName = "SSCRProcesses";

    public async Task<List<SSCRProcessModel>?> GetListAsync()
    {
        // GetFromJsonAsync throws HttpRequestException on a non-success status, and returns null
        // only when the body is a JSON null.
        return await _httpClient.GetFromJsonAsync<List<SSCRProcessModel>?>(ControllerName);
    }

    public async Task<SSCRProcessModel?> GetByIdAsync(int id)
    {
        return await _httpClient.GetFromJsonAsync<SSCRProcessModel?>($"{ControllerName}/{id}");
    }

    public async Task<SSCRConfigurationModel?> GetConfigurationByIdAsync(int id)
    {
        return await _httpClient.GetFromJsonAsync<SSCRConfigurationModel?>($"{ControllerName}/Configurations/{id}");
    }

    public async Task<List<SSCRConfigurationModel>?> GetConfigurationListAsync(bool isActive = false)
    {
        // The bool is formatted with its default ToString, so isActive=false yields
        // SSCRProcesses/Configurations?isActive=False.
        return await _httpClient.GetFromJsonAsync<List<SSCRConfigurationModel>?>($"{ControllerName}/Configurations?isActive={isActive}");
    }

    public async Task<HttpResponseMessage> PostSSCRConfigurationAsync(SSCRConfigurationModel model)
    {
        return await _httpClient.PostAsJsonAsync($"{ControllerName}/Configurations", model);
    }

    public async Task<HttpResponseMessage> PutSSCRConfigurationAsync(int id, SSCRConfigurationModel model)
    {
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/Configurations/{id}", model);
    }

    public async Task<HttpResponseMessage> PostSSCRProcess(SSCRProcessModel model)
    {
        return await _httpClient.PostAsJsonAsync($"{ControllerName}", model);
    }

    public async Task<HttpResponseMessage> DownloadSSCRFiles(int id)
    {
        // The id travels both in the route and in the body; with the default web JSON settings, id
        // 5 is sent as {"id":5}.
        var payload = new { id };
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{id}/Download", payload);

    }

    /// <summary>
    /// Sends the caller-built multipart content with PUT, not POST, to the process's File route.
    /// </summary>
    public async Task<HttpResponseMessage> PostSSCRFileAsync(int id, MultipartFormDataContent content)
    {
        return await _httpClient.PutAsync($"{ControllerName}/{id}/File", content);
    }

    public async Task<HttpResponseMessage> DeleteAsync(int id)
    {
        return await _httpClient.DeleteAsync($"{ControllerName}/{id}");
    }

    public async Task<HttpResponseMessage> RegenerateSSCRProcess(int id)
    {
        var payload = new { id };
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{id}/Regenerate", payload);
    }

    public async Task<List<SSCRErrorCorrectionModel>?> GetErrorCorrectionsByProcessIdAsync(int id)
    {
        var listOfModels = await _httpClient.GetFromJsonAsync<List<SSCRErrorCorrectionModel>?>($"{ControllerName}/{id}/ErrorCorrections");
        // The constant error-code list is loaded once and reused for every returned row.
        var listOfErrors = _academicsConstantLists.GetSSCRSSCRErrorCodeModels();
        // Fills each row's ListOfErrorsModel in place, so the returned list carries both the raw
        // codes and their matching code models.
        listOfModels!.ForEach(x => { x.ListOfErrorsModel = GetSSCRErrors(listOfErrors, x); });
        return listOfModels;
    }

    public async Task<HttpResponseMessage> BatchPutSSCRErrorCorrectionAsync(int id, List<SSCRErrorCorrectionModel> model)
    {
        // The whole list goes in one PUT, as a single request body.
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{id}/ErrorCorrections/Batch", model);
    }

    public async Task<HttpResponseMessage> GenerateSSCRErrorCorrectionFileAsync(int id)
    {
        var payload = new { id };
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{id}/ErrorCorrections/File", payload);
    }

    /// <summary>
    /// Keeps the entries of errors whose Code occurs in model.ListOfErrors, in the order of errors.
    /// Codes missing from errors are dropped, and repeated codes add nothing. Example: ListOfErrors
    /// [B, A, Z] against errors [A, B, C] gives [A, B].
    /// </summary>
    public List<SSCRErrorCodeModel> GetSSCRErrors(List<SSCRErrorCodeModel> errors, SSCRErrorCorrectionModel model)
    {
        return errors.Where(x => model.ListOfErrors!.Contains(x.Code!)).ToList();
    }

    public async Task<HttpResponseMessage> PutSSCRErrorCorrectionAsync(int id, SSCRErrorCorrectionModel model)
    {
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{id}/ErrorCorrections", model);
    }

    public async Task<HttpResponseMessage> DeleteFileGeneratedByTheSystemAsync(int id)
    {
        return await _httpClient.DeleteAsync($"{ControllerName}/{id}/File");
    }
}
