/*
 * Extends ICrudService for buildings and nests rooms under them. Room reads need both the building
 * and room ids, while AddRoomAsync and UpdateRoomAsync take only the RoomEditModel.
 */
using WelreVio.Sis.WebApp.Shared.Models.Facilities;

namespace WelreVio.Sis.WebApp.Shared.Services.Facilities;

/// <summary>
/// CRUD calls for buildings, plus their features and rooms.
/// </summary>
public interface IBuildingsService : ICrudService<BuildingListModel, BuildingEditModel>
{
    Task<List<BuildingFeatureModel>> GetBuildingFeaturesAsync(int buildingId);

    /// <summary>
    /// Reads return a list of BuildingFeatureModel, but this save takes a single
    /// BuildingFeaturesModel.
    /// </summary>
    Task<HttpResponseMessage> SaveBuildingFeaturesAsync(int buildingId, BuildingFeaturesModel features);

    Task<List<BuildingRoomModel>> GetBuildingRoomsAsync(int buildingId);

    Task<HttpResponseMessage> AddRoomAsync(RoomEditModel item);

    Task<HttpResponseMessage> UpdateRoomAsync(RoomEditModel item);

    Task<RoomEditModel> GetRoomAsync(int buildingId, int roomId);

    Task<List<RoomFeatureModel>> GetRoomFeaturesAsync(int buildingId, int roomId);

    Task<HttpResponseMessage> SaveRoomFeaturesAsync(int buildingId, int roomId, RoomFeaturesModel features);
}
