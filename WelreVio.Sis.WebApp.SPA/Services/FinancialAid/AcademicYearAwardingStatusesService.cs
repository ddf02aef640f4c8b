/*
 * Client-side CRUD service for academic-year awarding statuses. New records start out active, and
 * saving sends an update or an add depending on the id.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;


public class AcademicYearAwardingStatusesService :
    CrudServiceBase<AcademicYearAwardingStatusListModel, AcademicYearAwardingStatusEditModel>,
    IAcademicYearAwardingStatusesService
{
    public AcademicYearAwardingStatusesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<AcademicYearAwardingStatusEditModel?> GetAsync(int id)
    {
        // For id 0 a model is built locally with IsActive preset to true. Any other id is fetched
        // through the base service.
        return id == 0 ? new AcademicYearAwardingStatusEditModel() { IsActive = true } : await base.GetAsync(id);
    }

    public async Task<HttpResponseMessage> SaveAsync(AcademicYearAwardingStatusEditModel model)
    {
        // Records with a positive id are updated, and all others are added.
        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }
}
