/*
 * Both overloads report success at once, with an empty AccessToken, an empty redirect URL and
 * GetToken interaction options. The options passed to the second overload are never read, so every
 * caller gets the same result.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace WelreVio.Sis.WebApp.SPA.Services;

public class DevAccessTokenProvider : IAccessTokenProvider
{
    public async ValueTask<AccessTokenResult> RequestAccessToken()
    {
        return await Task.FromResult(new AccessTokenResult(AccessTokenResultStatus.Success,
            new AccessToken(), "", new InteractiveRequestOptions() { Interaction = InteractionType.GetToken, ReturnUrl = "" }));
    }

    public async ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options)
    {
        return await Task.FromResult(new AccessTokenResult(AccessTokenResultStatus.Success,
            new AccessToken(), "", new InteractiveRequestOptions() { Interaction = InteractionType.GetToken, ReturnUrl = "" }));
    }
}
