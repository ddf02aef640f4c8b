/*
 * Client-side CRUD service for academic calendar types that uses one list model for both listing
 * and editing and adds nothing beyond the shared base class.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;


public class AcademicCalendarTypesService :
    CrudServiceBase<AcademicCalendarTypeListModel, AcademicCalendarTypeListModel>,
    IAcademicCalendarTypesService
{
    public AcademicCalendarTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        // Set in the constructor so it is in place before any base call runs.
        ControllerSupportsCollections = true;
    }
}
