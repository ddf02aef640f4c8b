/*
 * Adds a bearer token for the fixed API.Access scope to requests whose address lies under the
 * Query API base URL; other requests are forwarded unchanged.
 */
namespace WelreVio.Sis.WebApp.SPA.MessageHandlers
{
    using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
    using Microsoft.AspNetCore.Components;
    using Microsoft.Extensions.Configuration;
    using WelreVio.Sis.WebApp.Shared.Services;

    public class QueryAPIAuthorizationMessageHandler : AuthorizationMessageHandler
    {
        private readonly IConfiguration _configuration;

        public QueryAPIAuthorizationMessageHandler(IAccessTokenProvider provider,
            NavigationManager navigationManager, IConfiguration configuration, IApiUrlProvider apiUrlProvider)
            : base(provider, navigationManager)
        {
            _configuration = configuration;
            var url = apiUrlProvider.GetApiUrl("Query");
            // Logging happens only when the handler is constructed, not on each request, so it
            // shows the URL this instance was configured with.
            Console.WriteLine("QueryAuthHandler, url: " + url);

            ConfigureHandler(
                authorizedUrls: new[] { url },
                scopes: new[] { "https://sampletenant.example/00000000-0000-0000-0000-000000000000/API.Access" });
        }
    }
}
