/*
 * Client-side CRUD service for applicant note statuses. It uses one model type for both list and
 * edit views and inherits all HTTP behavior from CrudServiceBase.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions;

public class ApplicantNoteStatusesService : CrudServiceBase<ApplicantNoteStatusModel, ApplicantNoteStatusModel>, IApplicantNoteStatusesService
{
    public ApplicantNoteStatusesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
}
