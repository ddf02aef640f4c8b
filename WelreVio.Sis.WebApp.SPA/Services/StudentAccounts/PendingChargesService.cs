/*
 * Reads pending charges from the PendingCharges endpoint through the named "StudentAccountsAPI"
 * client and posts a selection of them back; the post returns the raw response, so its status is
 * the caller's to check.
 */
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class PendingChargesService : IPendingChargesService
    {
        private HttpClient _httpClient;
        private const string ControllerName = "PendingCharges";


        public PendingChargesService(IHttpClientFactory httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("StudentAccountsAPI");
        }

        /// <summary>
        /// The bool is interpolated with its default formatting, so true gives
        /// "PendingCharges?includeAutomated=True".
        /// </summary>
        public async Task<IEnumerable<PendingChargeModel>> GetPendingCharges(bool includeAutomated) => await _httpClient.GetFromJsonAsync<IEnumerable<PendingChargeModel>>($"{ControllerName}?includeAutomated={includeAutomated}");

        /// <summary>
        /// The whole sequence is serialized as one JSON array in a single request.
        /// </summary>
        public async Task<HttpResponseMessage> PostPendingCharges(IEnumerable<PostPendingChargeModel> idsToPost) => await _httpClient.PostAsJsonAsync(ControllerName, idsToPost);
    }
}
