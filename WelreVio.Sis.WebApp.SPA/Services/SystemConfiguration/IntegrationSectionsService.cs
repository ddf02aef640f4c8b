/*
 * Reads and updates integration section preferences through the "SystemConfigurationAPI" named
 * HttpClient. Each method asks the factory for a new client on every call, so the service holds no
 * state besides the factory. A section can be read by its numeric id or by its code, and is
 * written back by id with PUT.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;

public class IntegrationSectionsService : IIntegrationSectionsService
{
    private readonly IHttpClientFactory _httpClientFactory;

    public IntegrationSectionsService(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    /// <summary>
    /// GetIntegrationPreferencesAsync
    /// </summary>
    /// <returns>IntegrationSectionModel</returns>
    public async Task<IntegrationSectionModel?> GetIntegrationPreferencesAsync(int sectionId)
    {
        var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
        return await client.GetFromJsonAsync<IntegrationSectionModel?>($"IntegrationSections/{sectionId}");
    }

    /// <summary>
    /// GetIntegrationPreferencesByCodeAsync
    /// </summary>
    /// <returns>IntegrationSectionModel</returns>
    public async Task<IntegrationSectionModel?> GetIntegrationPreferencesByCodeAsync(string code)
    {
        var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
        return await client.GetFromJsonAsync<IntegrationSectionModel?>($"IntegrationSections/Code/" + code);
    }


    /// <summary>
    /// UpdatePreferencesAsync
    /// </summary>
    /// <returns>response message</returns>
    public async Task<HttpResponseMessage> UpdatePreferencesAsync(int sectionId, int defaultPreference, List<IntegrationPreferenceModel> list)
    {
        var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
        // The anonymous body is typed as object, which System.Text.Json serializes by its runtime
        // type, so all three properties are sent. The section id travels both in the route and in
        // the body.
        return await client.PutAsJsonAsync<object>($"IntegrationSections/{sectionId}", new
        {
            SectionId = sectionId,
            DefaultPreference = defaultPreference,
            Preferences = list
        });
    }
}
