/*
 * Reads and saves the institution record and the institution-wide list of document extensions
 * through the "DocumentManagementAPI" client; it implements the document-management interface,
 * separate from the communication service of the same name. The record is saved with PUT. The
 * extension list is sent with POST, wrapped as {"documentExtensions":[...]}.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.DocumentManagement;
public class InstitutionsService : IInstitutionsService
{
    private const string ApiClientName = "DocumentManagementAPI";
    private const string ControllerName = "Institutions";
    private readonly HttpClient _httpClient;

    public InstitutionsService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient(ApiClientName);
    }

    public async Task<InstitutionModel> GetAsync()
    {
        return await _httpClient.GetFromJsonAsync<InstitutionModel>($"{ControllerName}");
    }

    public async Task<HttpResponseMessage> SaveAsync(InstitutionModel model)
    {
        return await _httpClient.PutAsJsonAsync($"{ControllerName}", model);
    }

    public async Task<List<ExtensionModel>> GetExtensionListAsync()
    {
        return await _httpClient.GetFromJsonAsync<List<ExtensionModel>>($"Institutions/DocumentExtensions");
    }

    public async Task<HttpResponseMessage> SaveExtensionsAsync(List<ExtensionModel> model)
    {
        // Unlike SaveAsync, the model is not sent bare: the anonymous wrapper makes the body an
        // object with a single documentExtensions property.
        return await _httpClient.PostAsJsonAsync($"Institutions/DocumentExtensions", new { documentExtensions = model });
    }
}
