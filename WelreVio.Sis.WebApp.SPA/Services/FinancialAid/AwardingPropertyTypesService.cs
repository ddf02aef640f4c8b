/*
 * Client-side CRUD service for awarding property types built on the inherited base plumbing. It
 * adds a blank model for new records and one save entry point that picks add or update.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class AwardingPropertyTypesService : CrudServiceBase<AwardingPropertyTypeListModel, AwardingPropertyTypeEditModel>, IAwardingPropertyTypesService
{
    public AwardingPropertyTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<AwardingPropertyTypeEditModel> GetAsync(int id)
    {
        // An id of 0 means a new record, so a fresh model is returned without calling the server.
        return id == 0 ? new AwardingPropertyTypeEditModel() : await base.GetAsync(id);
    }

    public async Task<HttpResponseMessage?> SaveAsync(AwardingPropertyTypeEditModel model)
    {
        // Any Id not above 0 (zero or negative) goes to AddAsync. For example, Id 5 updates and Id
        // 0 adds.
        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }
}
