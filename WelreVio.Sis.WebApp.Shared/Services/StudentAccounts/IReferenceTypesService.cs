using WelreVio.Sis.WebApp.Shared.Models;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Reference lists of the student accounts module; a list is named by its collection name.
    /// </summary>
    public interface IReferenceTypesService : ICrudService<ReferenceItemModel, ReferenceItemModel>
    {
        Task<List<ReferenceItemModel>> GetListAsync(string entityCollectionName);
    }
}
