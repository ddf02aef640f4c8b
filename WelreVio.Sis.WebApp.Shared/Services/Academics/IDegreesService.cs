/*
 * Declares the degree contract: CRUD with list and edit models, plus a nullable list of degree
 * types as select options.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IDegreesService : ICrudService<DegreeListModel, DegreeEditModel>
{
    Task<List<SelectOptionModel>?> GetDegreeTypesAsync();
}
