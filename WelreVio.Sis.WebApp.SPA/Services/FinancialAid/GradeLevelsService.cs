/*
 * Grade level CRUD service. It returns a blank model locally for id 0 and routes saves to add or
 * update depending on whether Id is above 0.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class GradeLevelsService : CrudServiceBase<GradeLevelListModel, GradeLevelEditModel>, IGradeLevelsService
{
    public GradeLevelsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<GradeLevelEditModel> GetAsync(int id)
    {
        // No request is made for id 0; the caller gets an empty model to fill in.
        return id == 0 ? new GradeLevelEditModel() : await base.GetAsync(id);
    }

    public async Task<HttpResponseMessage?> SaveAsync(GradeLevelEditModel model)
    {
        // A positive Id updates the existing record; zero or negative adds a new one.
        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }
}
