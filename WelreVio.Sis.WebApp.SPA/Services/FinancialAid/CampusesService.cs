/*
 * Campus CRUD service that uses one model type for both list and edit, with no behavior beyond the
 * base class and its collection flag.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class CampusesService : CrudServiceBase<CampusListModel, CampusListModel>, ICampusesService
{
    public CampusesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }
}
