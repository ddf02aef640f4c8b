/*
 * Configures token attachment for calls to the DocumentManagement API, whose base URL the provider
 * returns. A request whose address is not beneath that base is sent unchanged; one beneath it
 * fails if no token can be obtained.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.Extensions.Configuration;
using WelreVio.Sis.WebApp.Shared;


namespace WelreVio.Sis.WebApp.SPA.MessageHandlers
{
    public class DocumentManagementAPIAuthorizationMessageHandler : AuthorizationMessageHandler
    {
        public DocumentManagementAPIAuthorizationMessageHandler(IAccessTokenProvider provider, Microsoft.AspNetCore.Components.NavigationManager navigationManager, IConfiguration configuration, IApiUrlProvider apiUrlProvider)
            : base(provider, navigationManager)
        {
            var baseUri = apiUrlProvider.GetApiUrl("DocumentManagement");

            ConfigureHandler(
                authorizedUrls: new[] { baseUri },
                scopes: new[] { "https://identity-tenant.example/API_APP_ID_PLACEHOLDER/API.Access" });
        }
    }
}
