/*
 * Client-side service for academic standing evaluations. It inherits the CRUD calls from
 * CrudServiceBase and adds calls to start a new evaluation, re-run one and send its notifications,
 * all on the base's HttpClient and ControllerName route. Get and save choose between a server call
 * and a local step based on the record id.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;
public class AcademicStandingEvaluationsService : CrudServiceBase<AcademicStandingEvaluationListModel, AcademicStandingEvaluationEditModel>, IAcademicStandingEvaluationsService
{
    public AcademicStandingEvaluationsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        // Turns on the base class's collection flag for this controller.
        ControllerSupportsCollections = true;
    }

    public override async Task<AcademicStandingEvaluationEditModel> GetAsync(int id)
    {
        // An id of 0 means a new record, so an empty model is returned without a server call.
        if (id == 0)
        {
            return new AcademicStandingEvaluationEditModel();
        }
        else
            return await base.GetAsync(id);
    }

    public async Task<HttpResponseMessage> SaveAsync(AcademicStandingEvaluationEditModel model)
    {
        // A positive Id is treated as an existing record and updated; zero or a negative Id is
        // added.
        if (model.Id > 0)
        {
            return await UpdateAsync(model);
        }
        else
        {
            return await AddAsync(model);
        }
    }

    public async Task<HttpResponseMessage> StartNew(string evaluationType, int? termId, int? studentGroupId, int? programId)
    {
        // The four criteria go in a one-element array under "parameters", so the body is
        // {"parameters":[{...}]}; null ids are sent as JSON nulls.
        return await HttpClient.PostAsJsonAsync(ControllerName + "/StartNew", new { parameters = new[] { new { evaluationType, termId, studentGroupId, programId } } });
    }

    public async Task<HttpResponseMessage> SendNotifications(int id)
    {
        // POST with no body; the id in the route is the only input.
        return await HttpClient.PostAsync($"{ControllerName}/{id}/SendNotifications", null);
    }

    public async Task<HttpResponseMessage> ReevaluateAsync(int id)
    {
        return await HttpClient.PostAsync($"{ControllerName}/{id}/Reevaluate", null);
    }
}
