using WelreVio.Sis.WebApp.Shared.Models;

namespace WelreVio.Sis.WebApp.Shared.Services.CareerServices;

/// <summary>
/// Career services reference lists, picked by collection name.
/// </summary>
public interface IReferenceTypesService : ICrudService<ReferenceItemModel, ReferenceItemModel>
{
    Task<List<ReferenceItemModel>> GetListAsync(string entityCollectionName);
}
