/*
 * Client-side CRUD service for awarding status types with the base class's collection flag turned
 * on. New records get a blank local model, and saving chooses add or update by Id.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class AwardingStatusTypesService : CrudServiceBase<AwardingStatusTypeListModel, AwardingStatusTypeEditModel>, IAwardingStatusTypesService
{
    public AwardingStatusTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<AwardingStatusTypeEditModel> GetAsync(int id)
    {
        // Id 0 returns an empty model locally; other ids are fetched through the base class.
        return id == 0 ? new AwardingStatusTypeEditModel() : await base.GetAsync(id);
    }

    public async Task<HttpResponseMessage?> SaveAsync(AwardingStatusTypeEditModel model)
    {
        // Id 7 is sent through UpdateAsync, while Id 0 is sent through AddAsync.
        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }
}
