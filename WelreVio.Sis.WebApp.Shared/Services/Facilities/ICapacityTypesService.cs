using WelreVio.Sis.WebApp.Shared.Models.Facilities;

namespace WelreVio.Sis.WebApp.Shared.Services.Facilities;

/// <summary>
/// CRUD calls for capacity types; list and edit share one model.
/// </summary>
public interface ICapacityTypesService : ICrudService<CapacityTypeModel, CapacityTypeModel>
{
}
