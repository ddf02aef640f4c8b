/*
 * Custom field definition service over the CRUD base. It adds a query filtered by module and
 * institution, plus a save that picks add or update from the model's Id.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Communications
{
    public class DataEntityCustomFieldDefinitionsService : CrudServiceBase<DataEntityCustomFieldDefinitionListModel, DataEntityCustomFieldDefinitionEditModel>, IDataEntityCustomFieldDefinitionsService
    {
        public DataEntityCustomFieldDefinitionsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
            // Turns on the base class's ControllerSupportsCollections flag for this controller as
            // part of construction.
            ControllerSupportsCollections = true;
        }

        public override async Task<DataEntityCustomFieldDefinitionEditModel> GetAsync(int id)
        {
            // Only delegates, so it behaves exactly like the base GetAsync.
            return await base.GetAsync(id);
        }

        public async Task<List<DataEntityCustomFieldDefinitionListModel>> GetListAsync(string moduleName, int institutionId)
        {
            // For moduleName Admissions and institutionId 3 the request is
            // {ControllerName}?moduleName=Admissions&institutionId=3, read as list models.
            return await HttpClient.GetFromJsonAsync<List<DataEntityCustomFieldDefinitionListModel>>($"{ControllerName}?moduleName={moduleName}&institutionId={institutionId}");
        }

        public async Task<HttpResponseMessage> SaveAsync(DataEntityCustomFieldDefinitionEditModel model)
        {
            // An Id greater than zero counts as an existing record and goes to UpdateAsync; zero
            // or a negative Id goes to AddAsync.
            return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
        }
    }
}
