/*
 * Turns a JWT into Blazor authentication state. On request, it reads the token through
 * getUserSessionSetting. After login or logout, AuthService calls the Notify methods, which raise
 * AuthenticationStateChanged with a new state. The token's payload is base64url-decoded and parsed
 * as JSON, and only the name entry becomes a claim.
 */
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;

namespace WelreVio.Sis.WebApp.SPA.Services;

public class LocalAuthenticationStateProvider : AuthenticationStateProvider
{
    private readonly HttpClient _httpClient;
    private readonly IJSRuntime _js;

    public LocalAuthenticationStateProvider(HttpClient httpClient, IJSRuntime js)
    {
        _httpClient = httpClient;
        _js = js;
    }

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var token = await _js.InvokeAsync<string>("getUserSessionSetting", "x-user-token-value");
        var token2 = await _js.InvokeAsync<string>("getUserSessionSetting", "x-user-token-name");

        // A missing or empty token gives an identity with no authentication type, which is
        // unauthenticated. A token gives the type "jwt", which counts as authenticated even with
        // no claims.
        return new AuthenticationState(
          new ClaimsPrincipal(string.IsNullOrEmpty(token) ? new ClaimsIdentity() :  new ClaimsIdentity(ParseClaimsFromJwt(token), "jwt")));
    }

    public void NotifyUserAuthentication(string token)
    {
        var authenticatedUser = new ClaimsPrincipal(new ClaimsIdentity(ParseClaimsFromJwt(token), "jwt"));
        var authState = Task.FromResult(new AuthenticationState(authenticatedUser));

        NotifyAuthenticationStateChanged(authState);
    }

    public void NotifyUserLogout()
    {
        var authState =  new ClaimsPrincipal(new ClaimsIdentity());

        NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(authState)));
    }
    private IEnumerable<Claim> ParseClaimsFromJwt(string jwt)
    {
        var claims = new List<Claim>();

        // A JWT is header.payload.signature, so index 1 is the payload. A string with no dot
        // throws IndexOutOfRangeException here.
        var payload = jwt.Split('.')[1];

        var jsonBytes = ParseBase64WithoutPadding(payload);

        var keyValuePairs = JsonSerializer.Deserialize<Dictionary<string, object>>(jsonBytes);

        // The lookup uses the full ClaimTypes.Name URI string as the key. Every other payload
        // entry is dropped.
        if (keyValuePairs!.TryGetValue(ClaimTypes.Name, out object? name))
        {
            claims.Add(new Claim(ClaimTypes.Name, name.ToString()!));
        }

        return claims;
    }

    private byte[] ParseBase64WithoutPadding(string base64)
    {
        base64 = base64.Replace('-', '+').Replace('_', '/');
        // Base64url omits padding, so it is restored to a multiple of four. For example, length 10
        // (10 % 4 = 2) gets "==" to reach 12. A remainder of 1 is left as is and makes
        // FromBase64String throw FormatException.
        switch (base64.Length % 4)
        {
            case 2: base64 += "=="; break;
            case 3: base64 += "="; break;
        }
        return Convert.FromBase64String(base64);
    }
}
