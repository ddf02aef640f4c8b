/*
 * Always reports a user whose identity has the authentication type "apikey" and no claims. A
 * non-empty type makes that identity count as authenticated.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;

namespace WelreVio.Sis.WebApp.SPA.Services;

public class DevAuthenticationStateProvider : AuthenticationStateProvider
{
    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var user = new ClaimsPrincipal();
        user.AddIdentity(new ClaimsIdentity("apikey"));

        return await Task.FromResult(new AuthenticationState(user));
    }
}
