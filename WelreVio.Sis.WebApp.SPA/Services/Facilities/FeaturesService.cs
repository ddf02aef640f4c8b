/*
 * Feature CRUD comes from CrudServiceBase, which also supplies ControllerName and HttpClient. Two
 * extra reads list the building features and the room features available for a given room usage.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;

namespace WelreVio.Sis.WebApp.SPA.Services.Facilities;

public class FeaturesService : CrudServiceBase<FeatureModel, FeatureModel>, IFeaturesService
{
    public FeaturesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    /// <summary>
    /// roomUsage is placed into the query string as given, so a null value yields roomUsage= with
    /// nothing after it.
    /// </summary>
    public async Task<List<ReferenceItemModel>> GetAvailableBuildingFeatures(string roomUsage)
    {
        return await HttpClient.GetFromJsonAsync<List<ReferenceItemModel>>(
            $"{ControllerName}/BuildingFeatures?roomUsage={roomUsage}");
    }

    public async Task<List<ReferenceItemModel>> GetAvailableRoomFeatures(string roomUsage)
    {
        return await HttpClient.GetFromJsonAsync<List<ReferenceItemModel>>(
            $"{ControllerName}/RoomFeatures?roomUsage={roomUsage}");
    }
}
