/*
 * Capacity types get only the inherited CrudServiceBase operations, with one model type serving as
 * both the list and the edit model.
 */
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;

namespace WelreVio.Sis.WebApp.SPA.Services.Facilities;

public class CapacityTypesService : CrudServiceBase<CapacityTypeModel, CapacityTypeModel>, ICapacityTypesService
{
    public CapacityTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
}
