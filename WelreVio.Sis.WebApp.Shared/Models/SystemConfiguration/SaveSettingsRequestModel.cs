namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The settings of one application to save.
/// </summary>
public class SaveSettingsRequestModel
{
    public string? AppName { get; set; }

    public List<SystemSettingModel> Settings { get; set; } = new();
}
