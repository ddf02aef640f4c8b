/*
 * Unlike its sibling handlers, this one takes no URL provider: tokens for the fixed API scope are
 * attached only to requests under a local address written into the code itself.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;


namespace WelreVio.Sis.WebApp.SPA.MessageHandlers
{
    public class CrmContactsAPIAuthorizationMessageHandler : AuthorizationMessageHandler
    {
        public CrmContactsAPIAuthorizationMessageHandler(IAccessTokenProvider provider, Microsoft.AspNetCore.Components.NavigationManager navigationManager)
            : base(provider, navigationManager)
        {
            ConfigureHandler(
                authorizedUrls: new[] { "https://localhost:44396" },
                scopes: new[] { "https://identity-tenant.example/API_APP_ID_PLACEHOLDER/API.Access" });
        }
    }
}
