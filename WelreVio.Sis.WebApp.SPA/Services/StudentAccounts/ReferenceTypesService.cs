/*
 * Reference item data access on CrudServiceBase that adds one lookup reading a named collection
 * under the inherited controller path, using the base class's HttpClient and ControllerName.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class ReferenceTypesService : CrudServiceBase<ReferenceItemModel, ReferenceItemModel>, IReferenceTypesService
    {
        public ReferenceTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
        }

        public async Task<List<ReferenceItemModel>> GetListAsync(string entityCollectionName)
        {
            // The name is appended unescaped, so a slash inside it adds another path segment.
            var itemArray = await HttpClient.GetFromJsonAsync<ReferenceItemModel[]>(ControllerName + "/" + entityCollectionName);
            // A JSON null body becomes an empty list, so callers never receive null.
            return itemArray != null ? itemArray.ToList() : new List<ReferenceItemModel>();
        }
    }
}
