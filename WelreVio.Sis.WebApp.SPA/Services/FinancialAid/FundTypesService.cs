/*
 * Fund type CRUD service that shares one model type for list and edit, relying entirely on the
 * base class with its collection flag set.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class FundTypesService : CrudServiceBase<FundTypeListModel, FundTypeListModel>, IFundTypesService
{
    public FundTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }
}
