/*
 * Reads and writes one institution-wide communication options record through the
 * "CommunicationsAPI" named client. It issues a GET and a PUT on the same relative "Institutions"
 * path, with the options model used both as the response and as the request body.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Communication;

public class InstitutionsService : IInstitutionsService
{
    private readonly HttpClient _httpClient;

    public InstitutionsService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient("CommunicationsAPI");
    }

    public async Task<CommunicationOptionsModel> GetInstitutionAsync()
    {
        return await _httpClient.GetFromJsonAsync<CommunicationOptionsModel>($"Institutions");
    }

    public async Task<HttpResponseMessage> UpdateInstitutionAsync(CommunicationOptionsModel item)
    {
        return await _httpClient.PutAsJsonAsync($"Institutions", item);
    }
}
