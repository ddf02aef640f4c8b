/*
 * Message handler for Academics API calls: when it is built, it asks the URL provider for the
 * Academics base address and writes that address to the console. It then limits bearer-token
 * attachment to requests under that address, with the fixed API access scope. Other requests pass
 * through without a token.
 */
using System;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.Extensions.Configuration;

namespace WelreVio.Sis.WebApp.SPA.MessageHandlers
{
    public class AcademicsAPIAuthorizationMessageHandler : AuthorizationMessageHandler
    {
        private readonly IConfiguration _configuration;
        public AcademicsAPIAuthorizationMessageHandler(IAccessTokenProvider provider, Microsoft.AspNetCore.Components.NavigationManager navigationManager, IConfiguration configuration, IApiUrlProvider apiUrlProvider)
            : base(provider, navigationManager)
        {
            _configuration = configuration;
            var baseUri = apiUrlProvider.GetApiUrl("Academics");

            Console.WriteLine("AcademicsUrl:" + baseUri);
            ConfigureHandler(
                authorizedUrls: new[] { baseUri },
                scopes: new[] { "https://identity-tenant.example/API_APP_ID_PLACEHOLDER/API.Access" });
        }
    }

}
