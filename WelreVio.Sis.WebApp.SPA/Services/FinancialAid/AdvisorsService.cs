/*
 * Client-side CRUD service for advisors. It supplies a blank model for id 0 and a save method that
 * routes by id to update or add.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;


public class AdvisorsService :
    CrudServiceBase<AdvisorListModel, AdvisorEditModel>,
    IAdvisorsService
{
    public AdvisorsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<AdvisorEditModel?> GetAsync(int id)
    {
        // Id 0 returns a new empty model and makes no HTTP call.
        return id == 0 ? new AdvisorEditModel() : await base.GetAsync(id);
    }

    public async Task<HttpResponseMessage> SaveAsync(AdvisorEditModel model)
    {
        // For example, Id 5 goes to UpdateAsync and Id 0 goes to AddAsync.
        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }
}
