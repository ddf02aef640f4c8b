namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The text to search people by.
/// </summary>
public class PersonSearchRequest
{
    public string? SearchText { get; set; }
}
