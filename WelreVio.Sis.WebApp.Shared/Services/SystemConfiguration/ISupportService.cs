/*
 * Support tickets: a HubSpot contact id looked up by email, a ticket created from SupportModel,
 * and files attached by ticket id.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    public interface ISupportService
    {
        Task<int> GetHubSpotIdAsync(string email);

        Task<HttpResponseMessage> CreateTicketAsync(SupportModel supportModel);

        Task<HttpResponseMessage> SaveFileAsync(string ticketId, MultipartFormDataContent content);
    }
}
