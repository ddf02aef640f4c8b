namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One named setting value of an application.
/// </summary>
public class SystemSettingModel
{
    public int Id { get; set; }

    public string? AppName { get; set; }

    public string Name { get; set; } = string.Empty;

    public string? Value { get; set; }
}
