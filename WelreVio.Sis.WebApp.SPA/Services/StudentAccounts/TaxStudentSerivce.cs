/*
 * Typed HTTP client for tax student processes and the per-student tax records under them. Every
 * route is built under TaxStudentProcesses rather than the base ControllerName. Process-level
 * calls create, read, update, close and send a process and report its progress. Record-level calls
 * read, filter, change status, generate data or reports, send and delete records, either singly or
 * in batches. In routes the process id comes first and the record id second. Read methods return
 * deserialized JSON, while action methods return the raw HttpResponseMessage so callers check the
 * status themselves.
 */
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using Telerik.DataSource;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts;

public class TaxStudentSerivce(IHttpClientFactory httpClientFactory)
    : CrudServiceBase<TaxStudentProcessModel, TaxStudentProcessModel>(httpClientFactory), ITaxStudentService
{
    public async Task<TaxStudentProcessModel?> GetCurrentProcessByTypeAsync(string type)
    {
        // Only a 200 response is deserialized. Any other status, including 204 or 404, returns
        // null instead of throwing.
        var response = await HttpClient.GetAsync($"TaxStudentProcesses/Type/{type}/Current");
        if(response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return (await response.Content.ReadFromJsonAsync<TaxStudentProcessModel>()) ?? null;
        }
        else
        {
            return null;
        }
    }

    public async Task<HttpResponseMessage> PostProcessAsync(TaxStudentProcessModel entity)
    {
        return await HttpClient.PostAsJsonAsync("TaxStudentProcesses", entity);
    }

    public async Task<HttpResponseMessage> DeleteProcessAsync(int id)
    {
        return await HttpClient.DeleteAsync($"TaxStudentProcesses/{id}");
    }

    public async Task<List<TaxStudentProcessModel>?> GetProcessByTypeAsync(string type)
    {
        // Unlike GetCurrentProcessByTypeAsync, GetFromJsonAsync throws on a non-success status
        // rather than returning null.
        return await HttpClient.GetFromJsonAsync<List<TaxStudentProcessModel>>($"TaxStudentProcesses/Type/{type}");
    }

    public async Task<TaxStudentProcessModel?> GetProcessesByIdAsync(int id)
    {
        return await HttpClient.GetFromJsonAsync<TaxStudentProcessModel>($"TaxStudentProcesses/{id}");
    }

    public async Task<List<TaxStudentModel>?> GetTaxStudentsAsync(int id)
    {
        return await HttpClient.GetFromJsonAsync<List<TaxStudentModel>>($"TaxStudentProcesses/{id}/StudentTaxes");
    }

    public async Task<TaxStudentModel?> GetTaxStudentsByIdAsync(int id, int taxStudentId)
    {
        // The route nests the record id under its process id.
        return await HttpClient.GetFromJsonAsync<TaxStudentModel>($"TaxStudentProcesses/{id}/StudentTaxes/{taxStudentId}");
    }
    public async Task<List<TaxStudentModel>?> GetTaxStudentsByStatusAsync(int id, string status)
    {
        return await HttpClient.GetFromJsonAsync<List<TaxStudentModel>>($"TaxStudentProcesses/{id}/StudentTaxes/Status/{status}");
    }

    public async Task<HttpResponseMessage> UpdateTaxStudentStatusAsync(int id, int taxStudentId, string status, string? message = null)
    {
        // The status is a route segment. The optional message is serialized as the JSON body, so a
        // null message is sent as the JSON literal null.
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{id}/StudentTaxes/{taxStudentId}/Status/{status}", message);
    }

    public async Task<HttpResponseMessage> DeleteTaxStudentAsync(int id, int taxStudentId)
    {
        return await HttpClient.DeleteAsync($"TaxStudentProcesses/{id}/StudentTaxes/{taxStudentId}");
    }

    public async Task<HttpResponseMessage> GenerateTaxStudentDataAsync(int id, int studentId)
    {
        // The route carries both the process id and the student id. The body only repeats the
        // process id as an object with an id property.
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{id}/Student/{studentId}/Generate/Data", new { id = id });
    }

    public async Task<HttpResponseMessage> BatchGenerateTaxStudentDataReportAsync(int taxStudentProcessId, string generateDataOrReport, List<int> Ids)
    {
        // generateDataOrReport is placed in the route as a segment, so its value selects the
        // server action. The ids are sent as a JSON array body.
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{taxStudentProcessId}/Generate/{generateDataOrReport}/Batch", Ids);
    }

    public async Task<HttpResponseMessage> AutoGenerateTaxSudentDataAsync(int id)
    {
        // Only the process id is sent, and the server decides which records to generate.
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{id}/AutoGenerate", new { id = id });
    }

    public async Task<HttpResponseMessage> GenerateTaxStudentReportAsync(int id, int taxStudentId)
    {
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{id}/StudentTaxes/{taxStudentId}/Generate/Report", new { id = id });
    }

    public async Task<HttpResponseMessage> GetTaxStudentsByStatusQueryAsync(int id, string status, DataSourceRequest dataSourceRequest)
    {
        // The Telerik DataSourceRequest, which holds paging, sorting and filtering, travels in a
        // POST body, which is why this read uses POST. The caller must read the response content
        // itself.
        return await HttpClient.PostAsJsonAsync($"TaxStudentProcesses/{id}/StudentTaxes/Status/{status}/Query", dataSourceRequest);
    }

    public async Task<HttpResponseMessage> BatchUpdateTaxStudentStatusAsync(int id, string status, List<int> taxStudentIds, string? message = null)
    {
        // The body combines the optional message and the ids under the property names message and
        // IdList.
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{id}/StudentTaxes/Status/{status}/Batch", new { message = message, IdList = taxStudentIds });
    }

    public async Task<HttpResponseMessage> UpdateTaxStudentAsync(TaxStudentModel model)
    {
        // Both route ids come from the model, so TaxStudentProcessId and Id must be set before
        // calling.
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{model.TaxStudentProcessId}/StudentTaxes/{model.Id}", model);
    }

    public async Task<HttpResponseMessage> BatchDeleteTaxStudentAsync(int id, List<int> taxStudentIds)
    {
        // This batch delete is sent as a PUT with the id array as body, not as an HTTP DELETE.
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{id}/StudentTaxes/Delete/Batch", taxStudentIds);
    }

    public async Task<HttpResponseMessage> UpdateSendTaxStudentAsync(TaxStudentProcessModel model)
    {
        // The route uses the process model's own Id, and the whole model is sent as the body.
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{model.Id}/Send", model);
    }

    public async Task<HttpResponseMessage> SendTaxStudentAsync(int id, int taxStudentId)
    {
        // The body is an object whose only property is taxStudentId.
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{id}/StudentTaxes/{taxStudentId}/Send", new { taxStudentId });
    }

    public async Task<HttpResponseMessage> SendAllTaxStudentAsync(int id)
    {
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{id}/Batch/SendAll", new { id = id });
    }

    public async Task<List<TaxStudentProcessProgressModel>?> GetTaxStudentProcessProgressByIdAsync(int id)
    {
        return await HttpClient.GetFromJsonAsync<List<TaxStudentProcessProgressModel>>($"TaxStudentProcesses/{id}/Progress");
    }

    public async Task<HttpResponseMessage> GenerateTaxStudentCsvJsonAsync(int id, string status, string fileType)
    {
        // Both status and fileType become route segments, and the body carries only the process
        // id.
        return await HttpClient.PostAsJsonAsync($"TaxStudentProcesses/{id}/StudentTaxes/{status}/{fileType}", new { id = id });
    }

    public async Task<HttpResponseMessage> UpdateProcessAsync(int id, TaxStudentProcessModel entity)
    {
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{id}", entity);
    }

    public async Task<HttpResponseMessage> CloseProcessAsync(int id)
    {
        // The body is the bare id, serialized as a JSON number.
        return await HttpClient.PutAsJsonAsync($"TaxStudentProcesses/{id}/Close", id);
    }
}
