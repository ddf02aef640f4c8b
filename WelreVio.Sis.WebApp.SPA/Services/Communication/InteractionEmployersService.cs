/*
 * Sends the get, add and update calls for employer interactions to the named CommunicationsAPI
 * client instead of the base class's client, using fixed InteractionEmployers paths. Any base
 * member that is not overridden still uses the base client and ControllerName. The same edit model
 * serves as both the list type and the edit type.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Communication
{
    public class InteractionEmployersService : CrudServiceBase<InteractionEmployerEditModel, InteractionEmployerEditModel>, IInteractionEmployersService
    {
        /// <summary>
        /// Separate from the base HttpClient; it is created once in the constructor from the
        /// factory's CommunicationsAPI registration.
        /// </summary>
        private readonly HttpClient _httpClient;
        public InteractionEmployersService(IHttpClientFactory httpClientFactory): base(httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("CommunicationsAPI");
        }
        public override async Task<InteractionEmployerEditModel> GetAsync(int id)
        {
            return await _httpClient.GetFromJsonAsync<InteractionEmployerEditModel>($"InteractionEmployers/{id}");
        }

        public override async Task<HttpResponseMessage> AddAsync(InteractionEmployerEditModel item)
        {
            return await _httpClient.PostAsJsonAsync("InteractionEmployers", item);
        }

        public override async Task<HttpResponseMessage> UpdateAsync(InteractionEmployerEditModel item)
        {
            // The URL id is read from the model itself, so the item must already carry its
            // existing Id when this is called.
            return await _httpClient.PutAsJsonAsync($"InteractionEmployers/{item.Id}", item);
        }
    }
}
