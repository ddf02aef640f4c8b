/*
 * Stamps every outgoing request with per-session context read through the JavaScript function
 * getUserSessionSetting: a request ID for writes, the institution and student IDs, and one set of
 * credential headers. SendAsync finishes all JS interop calls before forwarding, so each request
 * makes several round trips into the browser. Credentials come from configuration when developer
 * mode is on, and otherwise from session storage according to the stored AuthPolicy value.
 */
namespace WelreVio.Sis.WebApp.SPA.MessageHandlers
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
    using Microsoft.Extensions.Configuration;
    using Microsoft.JSInterop;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text.Json;
    using System.Text.Json.Nodes;

    public class HttpClientAddRequestHeaderMessageHandler : DelegatingHandler
    {
        private readonly IJSRuntime _jsRuntime;
        private readonly string _devApiKey;
        private readonly string _devApiUser;

        public readonly IAccessTokenProvider _tokenProvider;
        public readonly AuthenticationStateProvider _authProvider;

        /// <summary>
        /// The developer key and user are read once here, so configuration changes made after
        /// construction are not seen.
        /// </summary>
        public HttpClientAddRequestHeaderMessageHandler(IJSRuntime jSRuntime,
                                                        IConfiguration configuration,
                                                        IAccessTokenProvider tokenProvider,
                                                        AuthenticationStateProvider authProvider)
        {

            _jsRuntime = jSRuntime;
            _devApiKey = configuration["DevApiKey"];
            _devApiUser = configuration["DevApiUser"];
            _tokenProvider = tokenProvider;
            _authProvider = authProvider;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Only writes get a request ID, and an ID the caller already set is kept; otherwise
            // each send generates a new GUID.
            if (request.Method == HttpMethod.Post || request.Method == HttpMethod.Put || request.Method == HttpMethod.Delete)
            {
                if (!request.Headers.Contains("x-requestid"))
                {
                    request.Headers.Add("x-requestid", Guid.NewGuid().ToString());
                }
            }

            //Check for institution.
            string selectedInstitutionId;
            // Only this lookup is guarded: a JS failure here falls back to the default
            // institution, while failures in the later lookups propagate to the caller.
            try
            {
                selectedInstitutionId = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "selected-institution");
            }
            catch
            {
                selectedInstitutionId = "";
            }
            var defaultInstitutionId = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "default-institution");

            //Check for currentStudent.
            var currentStudentId = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "current-student");

            string developmentMode = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "DeveloperMode");

            // Null, empty and "0" all mean no selection; for example, selected "0" with default
            // "12" sends x-institution 12.
            if (selectedInstitutionId == null || selectedInstitutionId == "" || selectedInstitutionId == "0")
            {
                request.Headers.Add("x-institution", defaultInstitutionId);
            }
            else
            {
                request.Headers.Add("x-institution", selectedInstitutionId);
            }

            request.Headers.Add("x-student", currentStudentId);

            // The comparison is case-sensitive against "True", so a stored "true" takes the token
            // path; both conditions must hold for the developer key and user to be sent.
            if (!string.IsNullOrEmpty(_devApiKey) && developmentMode == true.ToString())
            {
                request.Headers.Add("x-api-key", _devApiKey);
                request.Headers.Add("x-api-username", _devApiUser);
            }
            else
            {
                var authPolicy = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "AuthPolicy");

                // LOCAL copies the stored token value and name directly; a policy that is neither
                // LOCAL nor ends in _SAML adds no credential headers.
                if (authPolicy == "LOCAL")
                {
                    var userTokenValue = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "x-user-token-value");
                    var userTokenName = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "x-user-token-name");

                    request.Headers.Add("x-user-token-value", userTokenValue);
                    request.Headers.Add("x-user-token-name", userTokenName);
                }

                if (authPolicy != null && authPolicy.EndsWith("_SAML"))
                {
                    // Evaluating sessionStorage and passing it to Object.keys yields every stored
                    // key name, which is then searched for the user-record key and the
                    // access-token key.
                    var result = await _jsRuntime.InvokeAsync<object>("eval", "sessionStorage");
                    string[] sessionStorageKey = await _jsRuntime.InvokeAsync<string[]>("Object.keys", result);
                    var clientId = "";
                    var keyname = "";

                    if (sessionStorageKey != null)
                    {
                        clientId = sessionStorageKey.FirstOrDefault(x => x.EndsWith("-sampletenant.example-"));
                        keyname = sessionStorageKey.FirstOrDefault(x => x.Contains("-sampletenant.example-accesstoken-"));

                        // Headers are added only when both keys exist; the access-token key's JSON
                        // supplies "secret" for x-user-token-value, the other key's JSON supplies
                        // "username" for x-user-token-name, and GetProperty throws if either
                        // property is missing.
                        if (clientId != null && keyname != null)
                        {
                            string userTokenValueJSON = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", clientId);
                            var userTokenValue = JsonSerializer.Deserialize<JsonElement>(userTokenValueJSON);

                            var accessToken1 = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", keyname);
                            JsonElement userTokenName = JsonSerializer.Deserialize<JsonElement>(accessToken1);

                            request.Headers.Add("x-user-token-value", userTokenName.GetProperty("secret").GetString());
                            request.Headers.Add("x-user-token-name", userTokenValue.GetProperty("username").GetString());
                        }
                    }
                }
            }

            // All headers are set before this point, so the next handler in the chain sends them.
            return await base.SendAsync(request, cancellationToken);
        }
    }
}
