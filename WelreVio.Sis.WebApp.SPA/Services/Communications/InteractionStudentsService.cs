/*
 * Interaction student service whose add and bulk update go straight to the CommunicationsAPI
 * client at InteractionStudents paths, while other CRUD members stay on the base client. The bulk
 * update combines a list of interaction ids with one model's advisor and staff person into an
 * UpdateStudentRequest, whose shape is set by the two small classes below.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communications;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Communications
{
    public class InteractionStudentsService : CrudServiceBase<InteractionStudentEditModel, InteractionStudentEditModel>, IInteractionStudentsService
    {
        private readonly HttpClient _httpClient;
        public InteractionStudentsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("CommunicationsAPI");
        }

        public override async Task<HttpResponseMessage> AddAsync(InteractionStudentEditModel item)
        {
            return await _httpClient.PostAsJsonAsync("InteractionStudents", item);
        }

        public async Task<HttpResponseMessage> UpdateInteractionsBulk(InteractionStudentEditModel model, List<int> ids)
        {
            // Each id becomes one message: ids [4, 7] give two messages with InteractionId 4 and
            // 7, and an empty list sends no messages.
            var messages = ids.Select(id => new UpdateInteractionBulkMessage() { InteractionId = id }).ToList();

            var request = new UpdateStudentRequest
            {
                AdvisorId = model.AdvisorId,
                StaffPersonId = model.StaffPersonId,
                Messages = messages
            };

            // The request is nested under a Students property of an anonymous object before the
            // PUT.
            return await _httpClient.PutAsJsonAsync("InteractionStudents/Bulk", new
            {
                Students = request
            });
        }
    }

    /// <summary>
    /// Body of the bulk update: a single advisor and staff person apply to every listed
    /// interaction, and either one may be null.
    /// </summary>
    public class UpdateStudentRequest
    {
        public int? StaffPersonId { get; set; }
        public int? AdvisorId { get; set; }
        public List<UpdateInteractionBulkMessage> Messages { get; set; } = new List<UpdateInteractionBulkMessage>();
    }

    /// <summary>
    /// Wraps one interaction id, so each bulk entry serializes as an object rather than as a bare
    /// number.
    /// </summary>
    public class UpdateInteractionBulkMessage
    {
        public int InteractionId { get; set; }
    }
}
