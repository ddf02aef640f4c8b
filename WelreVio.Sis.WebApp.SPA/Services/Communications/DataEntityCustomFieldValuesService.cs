/*
 * Custom field value service over the CRUD base, with entity-scoped listing, single save and batch
 * save. GetAsync returns a blank model for id 0, so a new value can be edited without a request.
 * SaveAsync then chooses add or update from that same Id.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using System.Collections.ObjectModel;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Communications
{
    public class DataEntityCustomFieldValuesService : CrudServiceBase<DataEntityCustomFieldValueListModel, DataEntityCustomFieldValueEditModel>, IDataEntityCustomFieldValuesService
    {
        public DataEntityCustomFieldValuesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
            // Turns on the base class's ControllerSupportsCollections flag, the same as the
            // definitions service does.
            ControllerSupportsCollections = true;
        }

        public override async Task<DataEntityCustomFieldValueEditModel> GetAsync(int id)
        {
            // Id 0 stands for a new record: a fresh model is returned and no HTTP call is made.
            if (id == 0)
            {
                return new DataEntityCustomFieldValueEditModel();
            }
            else
            {
                return await base.GetAsync(id);
            }
        }

        public async Task<List<DataEntityCustomFieldValueEditModel>> GetListAsync(string entityName, int entityId)
        {
            // entityId is sent as the recordId query parameter, and the response is read as edit
            // models, not list models; a null body becomes an empty list.
            var list = await HttpClient.GetFromJsonAsync<DataEntityCustomFieldValueEditModel[]>($"{ControllerName}?entityName={entityName}&recordId={entityId}");

            if (list == null)
            {
                return new List<DataEntityCustomFieldValueEditModel>();
            }

            return list.ToList();
        }

        public async Task<HttpResponseMessage> SaveAsync(DataEntityCustomFieldValueEditModel model)
        {
            // An Id greater than zero goes to UpdateAsync; 0, as returned for a new value, goes to
            // AddAsync.
            return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
        }

        public async Task<HttpResponseMessage> SaveBatchAsync(List<DataEntityCustomFieldValueEditModel> items)
        {
            // The items are copied into a Collection and sent under a Students property in one PUT
            // to the controller root, whatever each item's Id is.
            return await HttpClient.PutAsJsonAsync(ControllerName, new { Students = new Collection<DataEntityCustomFieldValueEditModel>(items) });
        }
    }
}
