/*
 * Reads all values of one record by entity name and id. Values are written one model at a time
 * through SaveAsync, or as a whole list through SaveBatchAsync. The listing returns edit models,
 * not list models.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;

namespace WelreVio.Sis.WebApp.Shared.Services.Communication
{
    /// <summary>
    /// Custom field values of one entity record.
    /// </summary>
    public interface IDataEntityCustomFieldValuesService : ICrudService<DataEntityCustomFieldValueListModel, DataEntityCustomFieldValueEditModel>
    {
        Task<List<DataEntityCustomFieldValueEditModel>> GetListAsync(string entityName, int entityId);

        Task<HttpResponseMessage> SaveAsync(DataEntityCustomFieldValueEditModel model);

        Task<HttpResponseMessage> SaveBatchAsync(List<DataEntityCustomFieldValueEditModel> items);
    }
}
