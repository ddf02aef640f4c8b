/*
 * Cost type CRUD service that uses one model type for listing and editing, adding nothing beyond
 * the base class and its collection flag.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class CostTypesService : CrudServiceBase<CostTypeListModel, CostTypeListModel>, ICostTypesService
{
    public CostTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }
}
