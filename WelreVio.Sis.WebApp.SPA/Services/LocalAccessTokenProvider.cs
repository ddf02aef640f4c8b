/*
 * Reads the user's token by calling the JavaScript function getUserSessionSetting with the key
 * "x-user-token-value" and wraps it as an access token. When no token is stored, the result asks
 * for a redirect instead. Otherwise it succeeds with an expiry counted from the call, not read
 * from the token. The two overloads behave the same, except that the parameterless one yields for
 * one millisecond first.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;

namespace WelreVio.Sis.WebApp.SPA.Services;

public class LocalAccessTokenProvider : IAccessTokenProvider 
{
    private readonly HttpClient _httpClient;
    private readonly IJSRuntime _js;

    public LocalAccessTokenProvider(HttpClient httpClient, IJSRuntime js)
    {
        _httpClient = httpClient;
        _js = js;
    }

    public async ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options)
    {
        var token = await _js.InvokeAsync<string>("getUserSessionSetting", "x-user-token-value");
        var token2 = await _js.InvokeAsync<string>("getUserSessionSetting", "x-user-token-name");

        // Null and empty both count as signed out. The redirect result carries no token, redirect
        // URL or options.
        if (string.IsNullOrEmpty(token))
        {
            return new AccessTokenResult(AccessTokenResultStatus.RequiresRedirect, null, null, null);
        }

        // The expiry is local time now plus 30 minutes, recomputed on every call. For example, a
        // call at 10:00 gives 10:30.
        return new AccessTokenResult(AccessTokenResultStatus.Success,
            new AccessToken { Value = token, Expires = DateTime.Now.AddMinutes(30) }, null, null);
    }

    public async ValueTask<AccessTokenResult> RequestAccessToken()
    {
        await Task.Delay(1);
        var token = await _js.InvokeAsync<string>("getUserSessionSetting", "x-user-token-value");
        var token2 = await _js.InvokeAsync<string>("getUserSessionSetting", "x-user-token-name");

        if (string.IsNullOrEmpty(token))
        {
            return new AccessTokenResult(AccessTokenResultStatus.RequiresRedirect, null, null, null);
        }

        return new AccessTokenResult(AccessTokenResultStatus.Success,
            new AccessToken { Value = token, Expires = DateTime.Now.AddMinutes(30) }, null, null);
    }
}
