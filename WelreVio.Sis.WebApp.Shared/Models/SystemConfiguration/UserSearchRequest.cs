namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The text to search users by.
/// </summary>
public class UserSearchRequest
{
    public string? SearchText { get; set; }
}
