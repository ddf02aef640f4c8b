using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.SPA.Services
{
    /// <summary>
    /// Base URLs of the module APIs: "{root}/api/{module}/". The root is the API base endpoint;
    /// an endpoint that is missing, or on the app's own host (the development path), is served
    /// from the app's own origin, unless the UI alone runs here (devUiOnly).
    /// </summary>
    public class ApiUrlProvider(string baseAddress, string apiBaseEndpoint, bool devUiOnly) : IApiUrlProvider
    {
        public string GetApiUrl(string module)
        {
            return $"{GetRoot().TrimEnd('/')}/api/{module}/";
        }

        private string GetRoot()
        {
            if (!Uri.TryCreate(apiBaseEndpoint, UriKind.Absolute, out var endpoint))
            {
                return baseAddress;
            }
            var sameHost = Uri.TryCreate(baseAddress, UriKind.Absolute, out var app)
                && string.Equals(endpoint.Host, app.Host, StringComparison.OrdinalIgnoreCase);
            return sameHost && !devUiOnly ? baseAddress : apiBaseEndpoint;
        }
    }
}
