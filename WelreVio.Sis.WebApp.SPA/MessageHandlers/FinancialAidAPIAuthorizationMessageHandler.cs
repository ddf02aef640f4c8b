/*
 * Attaches a bearer access token for the fixed API.Access scope to outgoing requests whose address
 * falls under the FinancialAid API base URL; requests to other addresses pass through without a
 * token.
 */
namespace WelreVio.Sis.WebApp.SPA.MessageHandlers
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
    using Microsoft.Extensions.Configuration;
    using WelreVio.Sis.WebApp.Shared.Services;

    public class FinancialAidAPIAuthorizationMessageHandler : AuthorizationMessageHandler
    {
        public FinancialAidAPIAuthorizationMessageHandler(IAccessTokenProvider provider,
            NavigationManager navigationManager, IConfiguration configuration, IApiUrlProvider apiUrlProvider)
            : base(provider, navigationManager)
        {
            // The resolved URL becomes the only authorized base, and ConfigureHandler may be
            // called once per handler instance.
            var url = apiUrlProvider.GetApiUrl("FinancialAid");

            ConfigureHandler(
                authorizedUrls: new[] { url },
                scopes: new[] { "https://sampletenant.example/00000000-0000-0000-0000-000000000000/API.Access" });
        }
    }
}
