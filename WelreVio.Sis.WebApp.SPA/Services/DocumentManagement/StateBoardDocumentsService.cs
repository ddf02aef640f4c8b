/*
 * Reads and writes state board documents on the "DocumentManagementAPI" client and converts each
 * model at the service boundary. StringToList is called on every model after it is read, and
 * ListToString on the outgoing model before each POST or PUT. Generate and download are PUT
 * requests whose body repeats the id already in the path.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.DocumentManagement;
public class StateBoardDocumentsService : IStateBoardDocumentsService
{
    private const string ApiClientName = "DocumentManagementAPI";
    private const string ControllerName = "StateBoardDocuments";
    private readonly HttpClient _httpClient;

    public StateBoardDocumentsService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient(ApiClientName);
    }

    public async Task<StateBoardDocumentModel> GetAsync(int id)
    {
        var model = await _httpClient.GetFromJsonAsync<StateBoardDocumentModel>($"{ControllerName}/{id}");
        model.StringToList();
        return model;
    }

    public async Task<List<StateBoardDocumentModel>> GetListAsync()
    {
        List<StateBoardDocumentModel> models = await _httpClient.GetFromJsonAsync<List<StateBoardDocumentModel>>($"{ControllerName}");
        // Each model in the list gets the same conversion as a single GetAsync result.
        models.ForEach(x => x.StringToList());
        return models;
    }

    public async Task<HttpResponseMessage> DeleteStateBoardDocumentAsync(int documentId)
    {
        return await _httpClient.DeleteAsync($"{ControllerName}/{documentId}");
    }

    public async Task<HttpResponseMessage> GenerateStateBoardDocumentAsync(int documentId)
    {
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{documentId}/Generate", new { documentId });
    }

    public async Task<HttpResponseMessage> PostStateBoardDocumentAsync(StateBoardDocumentModel model)
    {
        // ListToString is called on the caller's own instance before sending, not on a copy.
        model.ListToString();
        return await _httpClient.PostAsJsonAsync($"{ControllerName}", model);
    }

    public async Task<HttpResponseMessage> PutStateBoardDocumentAsync(int documentId, StateBoardDocumentModel model)
    {
        model.ListToString();
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{documentId}", model);
    }

    public async Task<HttpResponseMessage> DownloadStateBoardDocumentAsync(int documentId)
    {
        // Download is a PUT that returns the raw response; its body is an object holding only
        // documentId.
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{documentId}/Download", new { documentId });
    }
}
