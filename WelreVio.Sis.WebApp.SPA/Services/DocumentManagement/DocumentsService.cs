/*
 * Wraps the "Documents" endpoints of the "DocumentManagementAPI" client: single and listed reads,
 * a list filtered by module, process and entity, image upload, content download, and search,
 * content and provider settings for signed documents. Reads deserialize JSON and throw on a
 * non-success status. Upload and delete return the response for the caller to inspect.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.DocumentManagement;
public class DocumentsService : IDocumentsService
{
    private const string ApiClientName = "DocumentManagementAPI";
    private const string ControllerName = "Documents";
    private readonly HttpClient _httpClient;

    public DocumentsService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient(ApiClientName);
    }

    public async Task<DocumentModel> GetAsync(int id)
    {
        return await _httpClient.GetFromJsonAsync<DocumentModel>($"{ControllerName}/{id}");
    }

    public async Task<List<DocumentModel>> GetListAsync()
    {
        return await _httpClient.GetFromJsonAsync<List<DocumentModel>>($"{ControllerName}");
    }

    public async Task<List<DocumentModel>> GetListAsync(string moduleName, string processName, int entityId)
    {
        // For moduleName A, processName B and entityId 5, the request is
        // Documents?moduleName=A&processName=B&entityId=5.
        return await _httpClient.GetFromJsonAsync<List<DocumentModel>>($"{ControllerName}?moduleName={moduleName}&processName={processName}&entityId={entityId}");
    }

    public async Task<HttpResponseMessage> SaveDocumentImageAsync(int documentId, MultipartFormDataContent content)
    {
        return await _httpClient.PostAsync($"{ControllerName}/{documentId}/Image", content);
    }

    public async Task<byte[]> GetDocumentContentAsync(int id)
    {
        // Content arrives as a JSON value deserialized into a byte array, which System.Text.Json
        // reads from a base64 string rather than from a raw binary body.
        return await _httpClient.GetFromJsonAsync<byte[]>($"{ControllerName}/{id}/Content");
    }

    public async Task<List<SignedDocumentSearchResultModel>> SearchSignedDocuments(int personId)
    {
        return await _httpClient.GetFromJsonAsync<List<SignedDocumentSearchResultModel>>($"{ControllerName}/Signed/Search/{personId}");
    }

    public async Task<byte[]> GetSignedDocumentContentAsync(string accountId, string documentId)
    {
        // Signed documents are addressed by two string keys, an account id and a document id,
        // instead of the integer ids used elsewhere in this class.
        return await _httpClient.GetFromJsonAsync<byte[]>($"{ControllerName}/Signed/Content/{accountId}/{documentId}");
    }

    public async Task<List<IntegrationPreferenceModel>> GetProviderInfo()
    {
        return await _httpClient.GetFromJsonAsync<List<IntegrationPreferenceModel>>("Documents/Signed/ProviderInfo");
    }

    public async Task<HttpResponseMessage> DeleteDocumentAsync(int id)
    {
        return await _httpClient.DeleteAsync($"{ControllerName}/{id}");
    }
}
