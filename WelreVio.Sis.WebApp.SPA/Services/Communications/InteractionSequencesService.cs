/*
 * Interaction sequence service over the CRUD base. It adds updating a sequence by an explicit id,
 * adding and updating steps, looking up next steps, and copying a sequence. All of these use the
 * base HttpClient and ControllerName, with routes nested as
 * {ControllerName}/{sequenceId}/Step/{stepId}.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Communications
{
    public class InteractionSequencesService : CrudServiceBase<InteractionSequenceListModel, InteractionSequenceEditModel>, IInteractionSequencesService
    {
        private readonly HttpClient _httpClient;
        public InteractionSequencesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("CommunicationsAPI");
        }

        public async Task<HttpResponseMessage> UpdateAsync(int sequenceId, InteractionSequenceEditModel model)
        {
            // The sequence id is a parameter rather than read from the model, so the URL uses
            // whatever id the caller passes.
            return await HttpClient.PutAsJsonAsync($"{ControllerName}/{sequenceId}", model);
        }

        public async Task<HttpResponseMessage> AddStepAsync(int sequenceId, InteractionSequenceStepModel model)
        {
            // Adding posts to the sequence's Step route, while UpdateStepAsync appends the step id
            // to that same route.
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{sequenceId}/Step", model);
        }

        public async Task<HttpResponseMessage> UpdateStepAsync(int sequenceId, int stepId, InteractionSequenceStepModel model)
        {
            return await HttpClient.PutAsJsonAsync($"{ControllerName}/{sequenceId}/Step/{stepId}", model);
        }

        public async Task<List<InteractionSequenceNextStepModel>> GetNextStepsAsync(int sequenceId, int stepId)
        {
            // For sequence 2 and step 9 this reads {ControllerName}/2/Step/9/NextSteps.
            return await HttpClient.GetFromJsonAsync<List<InteractionSequenceNextStepModel>>($"{ControllerName}/{sequenceId}/Step/{stepId}/NextSteps");
        }

        public async Task<HttpResponseMessage> CopyAsync(int sequenceId)
        {
            // The body is an empty JSON object, so only the sequence id in the route identifies
            // what is copied.
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{sequenceId}/Copy", new { });
        }
    }
}
