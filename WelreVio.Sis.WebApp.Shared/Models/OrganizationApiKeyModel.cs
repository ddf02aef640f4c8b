namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// The organization's two API keys for system integration (either may be regenerated).
/// </summary>
public class OrganizationApiKeyModel
{
    public string? ApiKey1 { get; set; }

    public string? ApiKey2 { get; set; }
}
