/*
 * Sends support tickets and ticket attachments to the "Support" controller of the
 * "SystemConfigurationAPI" client, which is created once in the constructor. CreateTicketAsync
 * first reads the user's preferences, then looks up an id for the email through GetHubSpotIdAsync.
 * It overwrites the model's Id and InstitutionName and only then posts the model.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;

internal class SupportService : ISupportService
{
    private readonly HttpClient _httpClient;
    private const string ApiClientName = "SystemConfigurationAPI";
    private const string ControllerName = "Support";
    private IUserProfileService _userProfileService;

    public SupportService(IHttpClientFactory httpClientFactory, IUserProfileService userProfileService)
    {
        _httpClient = httpClientFactory.CreateClient(ApiClientName);
        _userProfileService = userProfileService;
    }

    /// <summary>
    /// Puts the email into the path as given. On an HttpRequestException the method returns -1
    /// instead of throwing, so a ticket can still be created with Id -1.
    /// </summary>
    public async Task<int> GetHubSpotIdAsync(string email)
    {
        try
        {
            var response = await _httpClient.GetFromJsonAsync<SupportModel>($"{ControllerName}/{email}");
            return response.Id;
        }
        catch (HttpRequestException)
        {
            return -1;
        }
    }

    public async Task<HttpResponseMessage> CreateTicketAsync(SupportModel supportModel)
    {
        var userProfile = await _userProfileService.GetProfileAsync();
        var _userPreference = await _userProfileService.GetPreferencesAsync();
        //get the hubspot id from the api
        var hubSpotId = await GetHubSpotIdAsync(supportModel.EmailAddress);
        supportModel.Id = hubSpotId;
        // Replaces any institution name already on the incoming model with the default institution
        // name from the user's preferences.
        supportModel.InstitutionName = _userPreference.DefaultInstitutionName;

        return await _httpClient.PostAsJsonAsync($"{ControllerName}/CreateTicket", supportModel);
    }

    public async Task<HttpResponseMessage> SaveFileAsync(string ticketId, MultipartFormDataContent content)
    {
        // Posts the multipart content unchanged to "Support/{ticketId}/File".
        return await _httpClient.PostAsync($"{ControllerName}/{ticketId}/File", content);
    }
}
