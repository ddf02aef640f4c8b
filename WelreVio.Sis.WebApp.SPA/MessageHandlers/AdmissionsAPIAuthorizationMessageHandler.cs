/*
 * Admissions counterpart of the other API handlers: the base URL comes from the provider under the
 * key "Admissions", and only requests beneath it get an access token for the fixed scope.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared;


namespace WelreVio.Sis.WebApp.SPA.MessageHandlers
{
    public class AdmissionsAPIAuthorizationMessageHandler : AuthorizationMessageHandler
    {
        public AdmissionsAPIAuthorizationMessageHandler(IAccessTokenProvider provider, Microsoft.AspNetCore.Components.NavigationManager navigationManager, IApiUrlProvider apiUrlProvider)
            : base(provider, navigationManager)
        {
            var baseUri = apiUrlProvider.GetApiUrl("Admissions");
              ConfigureHandler(
                authorizedUrls: new[] { baseUri },
                scopes: new[] { "https://identity-tenant.example/API_APP_ID_PLACEHOLDER/API.Access" });
        }
    }
}
