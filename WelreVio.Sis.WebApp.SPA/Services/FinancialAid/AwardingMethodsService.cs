/*
 * Client-side CRUD service for awarding methods. It converts the campus selection between the
 * string field CampusList, which the server exchanges, and the SelectedCampuses list on the model.
 * GetAsync fills the list after loading, and SaveAsync writes the list back into the string before
 * sending.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;


public class AwardingMethodsService :
    CrudServiceBase<AwardingMethodListModel, AwardingMethodEditModel>,
    IAwardingMethodsService
{
    public AwardingMethodsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<AwardingMethodEditModel?> GetAsync(int id)
    {
        // Id 0 yields a new local model, and the campus conversion below still runs on it.
        var result = id == 0 ? new AwardingMethodEditModel() : await base.GetAsync(id);
        if (result != null)
        {
            // CampusList is turned into JSON values, and their Data array is copied into
            // SelectedCampuses so the selection can be edited as a list.
            result.SelectedCampuses = result.CampusList.ToJsonValues().Data.ToList();
        }
        return result;
    }

    public async Task<HttpResponseMessage> SaveAsync(AwardingMethodEditModel model)
    {
        // The selection is wrapped in JsonDataValues and stored back in CampusList as a string.
        // Without this step, campus edits would not reach the request body.
        model.CampusList = new JsonDataValues { Data = model.SelectedCampuses.ToArray() }.ToString();
        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }
}
