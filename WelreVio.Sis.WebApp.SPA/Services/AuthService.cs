/*
 * Posts credentials as JSON to the server's relative "Login" paths. After a successful login, it
 * hands the returned token to LocalAuthenticationStateProvider, which raises
 * AuthenticationStateChanged with the signed-in user. Logout clears that state through the same
 * provider.
 */
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services;

public class AuthResponse
{
    public string? Token { get; set; }
    public DateTime Expiration { get; set; }
}

public class AuthService
{
    private readonly HttpClient _httpClient;
    private readonly LocalAuthenticationStateProvider _authenticationStateProvider;

    public AuthService(HttpClient httpClient,
        LocalAuthenticationStateProvider authenticationStateProvider)
    {
        _httpClient = httpClient;
        _authenticationStateProvider = authenticationStateProvider;
    }

    /// <summary>
    /// A non-success status throws before the body is read. The token from the AuthResponse body is
    /// parsed into claims and broadcast, then returned.
    /// </summary>
    public async Task<string?> Login(string username, string password)
    {
        var result = await _httpClient.PostAsJsonAsync("Login", new {
            username, password
        });
        result.EnsureSuccessStatusCode();

        var content = 
            await result.Content.ReadFromJsonAsync<AuthResponse>();

        _authenticationStateProvider.NotifyUserAuthentication(content!.Token!);

        return content?.Token;
    }

    public async Task<bool> Register(string username, string password, string passwordConfirmation)
    {
      var result = await _httpClient.PostAsJsonAsync("Login/register", new {
            username, password
        });
        result.EnsureSuccessStatusCode();

        // The line above throws on any non-success status, so whenever this method returns, it
        // returns true.
        return result.IsSuccessStatusCode;
    }

    public void Logout() => _authenticationStateProvider.NotifyUserLogout();
}
