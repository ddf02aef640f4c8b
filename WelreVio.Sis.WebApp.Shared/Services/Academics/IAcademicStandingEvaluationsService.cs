/*
 * Adds save, start, notify and reevaluate calls to the CRUD members of ICrudService, each handing
 * back the raw HttpResponseMessage for the caller to inspect.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IAcademicStandingEvaluationsService : ICrudService<AcademicStandingEvaluationListModel, AcademicStandingEvaluationEditModel>
{
    Task<HttpResponseMessage> SaveAsync(AcademicStandingEvaluationEditModel model);

    Task<HttpResponseMessage> StartNew(string evaluationType, int? termId, int? studentGroupId, int? programId);

    Task<HttpResponseMessage> SendNotifications(int id);

    Task<HttpResponseMessage> ReevaluateAsync(int id);
}
