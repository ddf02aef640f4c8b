/*
 * Extends ICrudService with a listing filtered by module name and institution id together. It also
 * adds a single SaveAsync whose raw HttpResponseMessage the caller must check.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;

namespace WelreVio.Sis.WebApp.Shared.Services.Communication
{
    /// <summary>
    /// Custom field definitions, listed per module and institution.
    /// </summary>
    public interface IDataEntityCustomFieldDefinitionsService : ICrudService<DataEntityCustomFieldDefinitionListModel, DataEntityCustomFieldDefinitionEditModel>
    {
        Task<List<DataEntityCustomFieldDefinitionListModel>> GetListAsync(string moduleName, int institutionId);

        Task<HttpResponseMessage> SaveAsync(DataEntityCustomFieldDefinitionEditModel model);
    }
}
