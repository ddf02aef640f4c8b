/*
 * Lists rooms and creates or removes room assignments through the FacilitiesAPI named client, with
 * every path under Rooms.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;

namespace WelreVio.Sis.WebApp.SPA.Services.Facilities;

public class RoomsService : IRoomsService
{
    private string _apiEndpointName;
    private readonly HttpClient _httpClient;
    private string _controllerName;

    public RoomsService(IHttpClientFactory httpClientFactory)
    {
        _apiEndpointName = "FacilitiesAPI";
        _controllerName = "Rooms";

        _httpClient = httpClientFactory.CreateClient(_apiEndpointName);
    }

    /// <summary>
    /// Null filters are interpolated as empty values. For example, termId null and campusId 3 gives
    /// Rooms?roomUsage=X&amp;termId=&amp;campusId=3.
    /// </summary>
    public async Task<IEnumerable<RoomListModel>> GetRoomsListAsync(string roomUsageType, int? termId, int?campusId)
    {
        return await _httpClient.GetFromJsonAsync<List<RoomListModel>>(
            $"{_controllerName}?roomUsage={roomUsageType}&termId={termId}&campusId={campusId}");
    }

    public async Task<HttpResponseMessage> AssignPersonToRoomAsync(int personId, int roomId, int termId)
    {
        // The anonymous object serializes to a JSON body holding personId and termId, while the
        // room id travels only in the path.
        return await _httpClient.PostAsJsonAsync( $"{_controllerName}/{roomId}/RoomAssignments", new { personId = personId, termId = termId});
    }

    public async Task<HttpResponseMessage> UnassignRoomAsync(int roomId, int assignmentId)
    {
        return await _httpClient.DeleteAsync($"{_controllerName}/{roomId}/RoomAssignments/{assignmentId}");
    }
}
