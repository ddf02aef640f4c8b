namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One integration section with its preferences.
/// </summary>
public class IntegrationSectionModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public int DefaultPreference { get; set; }

    public List<IntegrationPreferenceModel> IntegrationPreferences { get; set; } = new();
}
