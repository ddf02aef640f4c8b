/*
 * Client for reference items that adds a lookup by collection name to the inherited CRUD
 * operations.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;

namespace WelreVio.Sis.WebApp.SPA.Services.CareerServices;

public class ReferenceTypesService : CrudServiceBase<ReferenceItemModel, ReferenceItemModel>, IReferenceTypesService
{
    public ReferenceTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
    public async Task<List<ReferenceItemModel>> GetListAsync(string entityCollectionName)
    {
        // The collection name is appended as a raw path segment, so "Industries" requests
        // ControllerName/Industries. A null body yields an empty list.
        var result = await HttpClient.GetFromJsonAsync<ReferenceItemModel[]>(ControllerName + "/" + entityCollectionName);
        return result == null ? [] : result.ToList();
    }
}
