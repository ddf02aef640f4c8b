/*
 * Hosts a Telerik web report designer aimed at the reports endpoint of a named API client.
 * Initialization first gets an access token, then builds the endpoint from that client's base
 * address and imports the report viewer script from it. _reportsUrl is assigned only after the
 * import completes, so the markup sees a URL only once the script is loaded.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using Telerik.WebReportDesigner.Blazor;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.Configuration
{
    public partial class ReportDesignerComponent
    {
        /// <summary>
        /// ReportName, ReportParameterName and ReportParameterValue come from the parent and are
        /// not read in this code-behind.
        /// </summary>
        [Parameter]
        public string ReportName { get; set; }
        [Parameter]
        public string ReportParameterName { get; set; }
        [Parameter]
        public int ReportParameterValue { get; set; }

        /// <summary>
        /// Names the IHttpClientFactory client whose BaseAddress is the API root; that client must
        /// have a BaseAddress, since it is dereferenced directly.
        /// </summary>
        [Parameter]
        public string ApiServiceName { get; set; }

        string? _authToken { get; set; }
        string? _reportsUrl { get; set; }
        WebReportDesigner? reportDesigner { get; set; }
        [Inject] IAccessTokenProvider TokenProvider { get; set; }

        [Inject] private IJSRuntime _jsRuntime { get; set; } = default!;

        [Inject] IHttpClientFactory _httpClientFactory { get; set; } = default!;

        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            _authToken = await GetAuthToken();

            var client = _httpClientFactory.CreateClient(ApiServiceName);
            // Joined by plain concatenation, so the base address needs a trailing slash for the
            // result to end in /api/reports.
            var apiBaseUrl = client.BaseAddress.AbsoluteUri + "api/reports";

            var url = apiBaseUrl + "/resources/js/telerikReportViewer";
            // A dynamic JavaScript module import run through interop, awaited so the script is
            // present before the reports URL is set.
            await _jsRuntime.InvokeVoidAsync("import", url);

            base.OnInitialized();
            _reportsUrl = apiBaseUrl;
        }

        private async void OnAuthenticationStateChanged(Task<AuthenticationState> task)
        {
            if (task.IsCompletedSuccessfully)
            {
                var authenticated = (await task).User.Identity.IsAuthenticated;
            }
        }

        /// <summary>
        /// Returns the token value, or an empty string when the provider gives none, rather than
        /// throwing or redirecting.
        /// </summary>
        private async Task<string?> GetAuthToken()
        {
            AccessTokenResult accessTokenResult = await TokenProvider.RequestAccessToken();
            if (accessTokenResult.TryGetToken(out var token))
            {
                return token.Value;
            }
            else
                return string.Empty;
        }
    }
}
