/*
 * Client for SAP evaluations on top of the CRUD base, using the same id conventions as graduation
 * processing. Id 0 yields a blank model, and SaveAsync chooses update or add from the Id. Start,
 * notify and reevaluate are POSTs to extra routes under the controller.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class SapEvaluationsService : CrudServiceBase<SapEvaluationListModel,
    SapEvaluationEditModel>, ISapEvaluationsService
{
    public SapEvaluationsService (IHttpClientFactory httpClientFactory) : base (httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<SapEvaluationEditModel?> GetAsync (int id)
    {
        SapEvaluationEditModel? item;
        // Id 0 returns a new, empty model without calling the API.
        if (id == 0)
            item = new SapEvaluationEditModel ();
        else
        {
            item = await base.GetAsync (id);
        }

        return item;
    }

    public async Task<HttpResponseMessage> SaveAsync (SapEvaluationEditModel model)
    {
        HttpResponseMessage response;
        // Positive Ids update an existing evaluation; anything else is added.
        if (model.Id > 0)
            response = await UpdateAsync (model);
        else
            response = await AddAsync (model);

        return response;
    }

    /// <summary>
    /// Takes no criteria and posts a null value as the body; the type argument only fixes the type
    /// passed to the serializer.
    /// </summary>
    public async Task<HttpResponseMessage> StartNew () =>
        await HttpClient.PostAsJsonAsync<SapEvaluationPostResponse?>($"{ControllerName}/StartNew", null);
    public async Task<HttpResponseMessage> SendNotifications (int id) =>
        await HttpClient.PostAsync ($"{ControllerName}/{id}/SendNotifications", null);

    /// <summary>
    /// Posts no body; the evaluation is identified only by the id in the route.
    /// </summary>
    public async Task<HttpResponseMessage> ReevaluateAsync (int id)=>
        await HttpClient.PostAsync ($"{ControllerName}/{id}/Reevaluate", null);
}
