using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;

namespace WelreVio.Sis.WebApp.Shared.Services.Facilities;

/// <summary>
/// CRUD calls for features, plus the features a room usage allows on buildings and rooms.
/// </summary>
public interface IFeaturesService : ICrudService<FeatureModel, FeatureModel>
{
    Task<List<ReferenceItemModel>> GetAvailableBuildingFeatures(string roomUsage);

    Task<List<ReferenceItemModel>> GetAvailableRoomFeatures(string roomUsage);
}
