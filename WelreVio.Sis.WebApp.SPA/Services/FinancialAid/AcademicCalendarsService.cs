/*
 * Client-side CRUD service for academic calendars. It supplies a blank model for new records and
 * offers one save method that picks update or add from the model's id.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;


public class AcademicCalendarsService :
    CrudServiceBase<AcademicCalendarListModel, AcademicCalendarEditModel>,
    IAcademicCalendarsService
{
    public AcademicCalendarsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<AcademicCalendarEditModel?> GetAsync(int id)
    {
        // Id 0 stands for a new record, so an empty model is built locally without a server call.
        return id == 0 ? new AcademicCalendarEditModel() : await base.GetAsync(id);
    }

    public async Task<HttpResponseMessage> SaveAsync(AcademicCalendarEditModel model)
    {
        // A positive id updates an existing record. Zero or a negative id adds a new one.
        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }
}
