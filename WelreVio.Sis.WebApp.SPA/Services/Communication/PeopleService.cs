/*
 * Wraps the person-scoped endpoints of the CommunicationsAPI client: communications logs, web
 * requests, email sending and contacts. Every call builds a People/{personId}/... path, so the
 * person id is the only routing key. Reads deserialize the JSON directly, and writes return the
 * raw HttpResponseMessage so the caller can check the status.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Communication
{
    public class PeopleService : IPeopleService
    {
        private readonly HttpClient _httpClient;
        public PeopleService(IHttpClientFactory httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("CommunicationsAPI");
        }

        public async Task<List<StudentEmailListModel>> GetCommunicationsLogsAsync(int personId)
        {
            // For person 5 the request is People/5/CommunicationsLogs, read as student email list
            // models.
            var results = await _httpClient.GetFromJsonAsync<List<StudentEmailListModel>>($"People/{personId}/CommunicationsLogs");

            return results.ToList();
        }

        public async Task<IEnumerable<WebRequestMessage>> GetWebRequestsAsync(int personId)
        {
            // Reads the same Incoming route as GetIncomingWebRequestsAsync below, but deserializes
            // into WebRequestMessage instead of MessageModel.
            return await _httpClient.GetFromJsonAsync<IEnumerable<WebRequestMessage>>($"People/{personId}/WebRequests/Incoming");
        }

        public async Task<HttpResponseMessage> SendEmailAsync(int personId, SendEmailMessage msg)
        {
            // Posts the message to People/{personId}/Email; the caller reads success or failure
            // from the response status.
            return await _httpClient.PostAsJsonAsync($"People/{personId}/Email", msg);
        }

        public async Task<HttpResponseMessage> SendWebRequestAsync(int personId, SendWebRequestMessage msg)
        {
            // The POST goes to the WebRequests collection, and the Incoming sub-route is only
            // read.
            return await _httpClient.PostAsJsonAsync($"People/{personId}/WebRequests", msg);
        }

        public async Task<List<MessageModel>> GetIncomingWebRequestsAsync(int personId)
        {
            return await _httpClient.GetFromJsonAsync<List<MessageModel>>($"People/{personId}/WebRequests/Incoming");
        }

        public async Task<List<ContactModel>> GetContactsAsync(int personId)
        {
            return await _httpClient.GetFromJsonAsync<List<ContactModel>>($"People/{personId}/Contacts");
        }

        public async Task<HttpResponseMessage> SaveContactsAsync(int personId, List<ContactModel> contacts)
        {
            // The list is wrapped in an anonymous object, so the body is a JSON object with a
            // contacts property rather than a bare array.
            return await _httpClient.PostAsJsonAsync($"People/{personId}/Contacts", new { contacts });
        }
    }
}
