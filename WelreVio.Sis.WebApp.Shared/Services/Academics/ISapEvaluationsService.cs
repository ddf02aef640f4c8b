/*
 * Declares the Sap evaluation contract, which is CRUD plus SaveAsync, a StartNew that takes no
 * arguments, and SendNotifications and ReevaluateAsync keyed by evaluation id.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface ISapEvaluationsService : ICrudService<SapEvaluationListModel, SapEvaluationEditModel>
{
    Task<HttpResponseMessage> SaveAsync(SapEvaluationEditModel model);

    Task<HttpResponseMessage> StartNew();

    Task<HttpResponseMessage> SendNotifications(int id);

    Task<HttpResponseMessage> ReevaluateAsync(int id);
}
