/*
 * Calls the "DocumentationRequests" endpoints of the "DocumentManagementAPI" client for student
 * documentation requests: listing, bulk add and update, file upload, generate, clear and delete.
 * Bulk calls wrap their list in an object with a single documentRequests property. Generate and
 * clear build that same wrapper around a one-item list, so a single id travels in the bulk shape.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.DocumentManagement;
public class DocumentationRequestsService : IDocumentationRequestsService<DocumentationRequestModel>
{
    private const string ApiClientName = "DocumentManagementAPI";
    private const string ControllerName = "DocumentationRequests";
    private readonly HttpClient _httpClient;

    public DocumentationRequestsService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient(ApiClientName);
    }

    public async Task<List<DocumentationRequestModel>> GetListAsync()
    {
        // Reads from the Students sub-path with no id. GetFromJsonAsync throws
        // HttpRequestException on a non-success status instead of returning a response.
        return await _httpClient.GetFromJsonAsync<List<DocumentationRequestModel>>($"{ControllerName}/Students");
    }

    public async Task<List<DocumentationRequestModel>> GetListByIdAsync(int studentId)
    {
        return await _httpClient.GetFromJsonAsync<List<DocumentationRequestModel>>($"{ControllerName}/Students/{studentId}");
    }

    public async Task<HttpResponseMessage> AddDocumentationRequests(List<DocumentationRequestModel> documentRequests)
    {
        // The anonymous object takes its property name from the variable, so the body is
        // {"documentRequests":[...]}. UpdateDocumentationRequests sends the same shape with PUT.
        return await _httpClient.PostAsJsonAsync(ControllerName, new { documentRequests });
    }

    public async Task<HttpResponseMessage> UpdateDocumentationRequests(List<DocumentationRequestModel> documentRequests)
    {
        return await _httpClient.PutAsJsonAsync(ControllerName, new { documentRequests });
    }

    public async Task<HttpResponseMessage> UploadDocumentationAsync(int id, MultipartFormDataContent content)
    {
        // The caller builds the multipart form, which is posted unchanged. The raw response is
        // returned for the caller to check.
        return await _httpClient.PostAsync($"{ControllerName}/{id}/UploadDocument", content);
    }

    public async Task<HttpResponseMessage> GenerateRequestedDocumentationAsync(int id, Dictionary<string, string> documentParameters)
    {
        // For id 7 the body becomes {"documentRequests":[{"id":7,...}]} under the web serializer
        // defaults. Copying the parameters gives the model its own dictionary, and a null argument
        // makes that constructor throw before any request is sent.
        var requests = new List<DocumentRequestPostModel>
        {
            new DocumentRequestPostModel
            {
                Id = id,
                DocumentRequestParameters = new Dictionary<string, string>(documentParameters)
            }
        };

        return await _httpClient.PutAsJsonAsync("DocumentationRequests/Generate", new { documentRequests = requests });
    }

    public async Task<HttpResponseMessage> ClearRequestedDocumentationAsync(int id)
    {
        var requests = new List<DocumentRequestPostModel>
        {
            new DocumentRequestPostModel
            {
                Id = id
            }
        };

        return await _httpClient.PutAsJsonAsync("DocumentationRequests/Clear", new { documentRequests = requests });
    }

    public async Task<HttpResponseMessage> DeleteDocumentationRequestAsync(int id)
    {
        return await _httpClient.DeleteAsync($"{ControllerName}/{id}");
    }
}
