/*
 * Reads and saves a person's housing profile and lists their room assignment history through the
 * FacilitiesAPI named client, with every path under People/{personId}.
 */
using System.Net;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;

namespace WelreVio.Sis.WebApp.SPA.Services.Facilities;

public class PeopleService : IPeopleService
{
    private string _apiEndpointName;
    private readonly HttpClient _httpClient;
    private string _controllerName;

    public PeopleService(IHttpClientFactory httpClientFactory)
    {
        _apiEndpointName = "FacilitiesAPI";
        _controllerName = "People";

        _httpClient = httpClientFactory.CreateClient(_apiEndpointName);
    }

    public async Task<PersonHousingProfileModel> GetHousingProfileAsync(int personId)
    {
        var response = await _httpClient.GetAsync($"{_controllerName}/{personId}/HousingProfile");
        PersonHousingProfileModel item = null;
        // A success with 204 No Content means no profile exists, and skipping the body read avoids
        // deserializing an empty body. Callers get null both for that case and for any failed
        // status.
        if (response.IsSuccessStatusCode && response.StatusCode != HttpStatusCode.NoContent)
        {
            item = await response.Content.ReadFromJsonAsync<PersonHousingProfileModel>();
        }

        return item;
    }

    public async Task<HttpResponseMessage> SaveHousingProfileAsync(int personId,
        PersonHousingProfileModel model)
    {
        return
            await _httpClient.PostAsJsonAsync($"{_controllerName}/{personId}/HousingProfile", model);
    }

    /// <summary>
    /// Unlike GetHousingProfileAsync, this read throws on a non-success status because
    /// GetFromJsonAsync checks it.
    /// </summary>
    public async Task<List<RoomAssignmentListModel>> GetRoomAssignmentHistory(int personId)
    {
        return await _httpClient.GetFromJsonAsync<List<RoomAssignmentListModel>>(
            $"{_controllerName}/{personId}/RoomAssignments");
    }
}
