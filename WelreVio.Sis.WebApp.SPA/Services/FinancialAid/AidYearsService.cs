/*
 * Client-side CRUD service for aid years. New aid years start out active, and saving chooses
 * update or add from the id.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;


public class AidYearsService :
    CrudServiceBase<AidYearListModel, AidYearEditModel>,
    IAidYearsService
{
    public AidYearsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<AidYearEditModel?> GetAsync(int id)
    {
        // A new aid year (id 0) is created locally with IsActive set to true. Other ids are loaded
        // from the server.
        return id == 0 ? new AidYearEditModel() { IsActive = true } : await base.GetAsync(id);
    }

    public async Task<HttpResponseMessage> SaveAsync(AidYearEditModel model)
    {
        // Positive ids update and all others add.
        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }
}
