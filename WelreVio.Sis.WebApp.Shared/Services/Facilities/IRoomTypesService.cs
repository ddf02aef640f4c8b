using WelreVio.Sis.WebApp.Shared.Models.Facilities;

namespace WelreVio.Sis.WebApp.Shared.Services.Facilities;

/// <summary>
/// CRUD calls for room types; list and edit share one model.
/// </summary>
public interface IRoomTypesService : ICrudService<RoomTypeModel, RoomTypeModel>
{
}
