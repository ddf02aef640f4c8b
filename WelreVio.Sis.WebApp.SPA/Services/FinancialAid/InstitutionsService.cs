/*
 * Reads the single institution record and reads or replaces its settings list through the
 * FinancialAidAPI client. These endpoints take no id.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class InstitutionsService : IInstitutionsService
{
    private readonly HttpClient _httpClient;

    public InstitutionsService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient("FinancialAidAPI");
    }

    public async Task<InstitutionModel?> GetInstitutionAsync()
    {
        var response = await _httpClient.GetAsync($"Institutions");
        // Only a 200 OK is read. Any other status, including other 2xx codes such as 204, returns
        // null.
        return response.StatusCode == System.Net.HttpStatusCode.OK
                    ? await response.Content.ReadFromJsonAsync<InstitutionModel?>()
                    : null;
    }

    public async Task<List<SystemSettingModel>?> GetInstitutionSettingsAsync()
    {
        // Unlike GetInstitutionAsync, a non-success status here throws from GetFromJsonAsync
        // rather than returning null.
        return await _httpClient.GetFromJsonAsync<List<SystemSettingModel>?>("Institutions/Settings");
    }

    public async Task<HttpResponseMessage?> SaveInstitutionSettingsAsync(List<SystemSettingModel> model)
    {
        // Settings are wrapped in a request tagged with a fixed app name and sent with PUT. The
        // raw response is returned for the caller to inspect.
        return await _httpClient.PutAsJsonAsync($"Institutions/Settings", new SaveSettingsRequestModel { AppName = "S1S", Settings = model});
    }

}
