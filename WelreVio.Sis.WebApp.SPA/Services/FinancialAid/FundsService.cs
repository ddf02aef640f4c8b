/*
 * Loads and saves funds, unpacking the JSON campus string into SelectedCampuses on load and
 * packing it back on save. New records (id 0) get a blank model with no server call.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class FundsService : CrudServiceBase<FundListModel, FundEditModel>, IFundsService
{
    public FundsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<FundEditModel> GetAsync(int id)
    {
        var model = id == 0 ? new FundEditModel() : await base.GetAsync(id);

        if (model != null)
        {
            // Runs for both fetched and blank models; the null check covers a base fetch that
            // returns nothing.
            model.SelectedCampuses = model.CampusList.ToJsonValues().Data.ToList();
        }

        return model;
    }

    public async Task<HttpResponseMessage?> SaveAsync(FundEditModel model)
    {
        // This must run before the send so that the stored string matches the edited selection.
        model.CampusList = new JsonDataValues { Data = model.SelectedCampuses.ToArray() }.ToString();

        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }
}
