/*
 * Status service that uses one model for both list and edit and adds nothing to the inherited CRUD
 * calls.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;


namespace WelreVio.Sis.WebApp.SPA.Services.Academics;
public class AcademicStandingStatusesService : CrudServiceBase<AcademicStandingStatusModel, AcademicStandingStatusModel>, IAcademicStandingStatusesService
{
    public AcademicStandingStatusesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
}
