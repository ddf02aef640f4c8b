/*
 * Every call is keyed by personId and nothing here extends ICrudService. Reads return typed lists
 * of logs, web requests, incoming messages and contacts. Sends and the contact save return the raw
 * HttpResponseMessage.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;

namespace WelreVio.Sis.WebApp.Shared.Services.Communication
{
    /// <summary>
    /// A person's communication log, emails, web requests and contacts.
    /// </summary>
    public interface IPeopleService
    {
        Task<List<StudentEmailListModel>> GetCommunicationsLogsAsync(int personId);

        Task<IEnumerable<WebRequestMessage>> GetWebRequestsAsync(int personId);

        Task<HttpResponseMessage> SendEmailAsync(int personId, SendEmailMessage msg);

        Task<HttpResponseMessage> SendWebRequestAsync(int personId, SendWebRequestMessage msg);

        Task<List<MessageModel>> GetIncomingWebRequestsAsync(int personId);

        Task<List<ContactModel>> GetContactsAsync(int personId);

        /// <summary>
        /// Sends all of the person's contacts as one list in a single call.
        /// </summary>
        Task<HttpResponseMessage> SaveContactsAsync(int personId, List<ContactModel> contacts);
    }
}
