/*
 * Client-side calls for buildings, their features and their rooms, layered on the list and edit
 * operations inherited from CrudServiceBase. Each added method builds a relative path under
 * Buildings/{buildingId} and sends it through the base class's HttpClient, with models serialized
 * to and from JSON. Reads use GetFromJsonAsync, which throws when the response status is not a
 * success. Writes return the raw HttpResponseMessage, so the caller must check the status itself.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;

namespace WelreVio.Sis.WebApp.SPA.Services.Facilities;

public class BuildingsService : CrudServiceBase<BuildingListModel, BuildingEditModel>, IBuildingsService
{
    public BuildingsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    public async Task<List<BuildingFeatureModel>> GetBuildingFeaturesAsync(int buildingId)
    {
        return await HttpClient.GetFromJsonAsync<List<BuildingFeatureModel>>($"Buildings/{buildingId}/Features");
    }

    public async Task<HttpResponseMessage> SaveBuildingFeaturesAsync(int buildingId, BuildingFeaturesModel features)
    {
        return await HttpClient.PostAsJsonAsync($"Buildings/{buildingId}/Features", features);
    }

    public async Task<List<BuildingRoomModel>> GetBuildingRoomsAsync(int buildingId)
    {
        return await HttpClient.GetFromJsonAsync<List<BuildingRoomModel>>($"Buildings/{buildingId}/Rooms");
    }

    /// <summary>
    /// The building id in the path is read from the model, so it must be set before calling. Adding
    /// and updating share one path and differ only in POST versus PUT.
    /// </summary>
    public async Task<HttpResponseMessage> AddRoomAsync(RoomEditModel item)
    {
        return await HttpClient.PostAsJsonAsync($"Buildings/{item.BuildingId}/Rooms", item);
    }

    public async Task<HttpResponseMessage> UpdateRoomAsync(RoomEditModel item)
    {
        return await HttpClient.PutAsJsonAsync($"Buildings/{item.BuildingId}/Rooms", item);
    }

    public async Task<RoomEditModel> GetRoomAsync(int buildingId, int roomId)
    {
        return await HttpClient.GetFromJsonAsync<RoomEditModel>($"Buildings/{buildingId}/Rooms/{roomId}");
    }

    public async Task<List<RoomFeatureModel>> GetRoomFeaturesAsync(int buildingId, int roomId)
    {
        return await HttpClient.GetFromJsonAsync<List<RoomFeatureModel>>($"Buildings/{buildingId}/Rooms/{roomId}/Features");
    }

    public async Task<HttpResponseMessage> SaveRoomFeaturesAsync(int buildingId, int roomId, RoomFeaturesModel features)
    {
        return await HttpClient.PostAsJsonAsync($"Buildings/{buildingId}/Rooms/{roomId}/Features", features);
    }
}
