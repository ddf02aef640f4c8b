/*
 * Limits token attachment to the Communications base URL, which the provider returns when the
 * handler is built. ConfigureHandler is called in the constructor because the base handler refuses
 * to send requests until it has been configured.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.Extensions.Configuration;
using WelreVio.Sis.WebApp.Shared;


namespace WelreVio.Sis.WebApp.SPA.MessageHandlers
{
    public class CommunicationsAPIAuthorizationMessageHandler : AuthorizationMessageHandler
    {
        public CommunicationsAPIAuthorizationMessageHandler(IAccessTokenProvider provider, Microsoft.AspNetCore.Components.NavigationManager navigationManager, IConfiguration configuration, IApiUrlProvider apiUrlProvider)
            : base(provider, navigationManager)
        {
            var baseUri = apiUrlProvider.GetApiUrl("Communications");

            ConfigureHandler(
                authorizedUrls: new[] { baseUri },
                scopes: new[] { "https://identity-tenant.example/API_APP_ID_PLACEHOLDER/API.Access" });
        }
    }
}
