namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One named setting of a user.
/// </summary>
public class UserSettingModel
{
    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string? Value { get; set; }
}
