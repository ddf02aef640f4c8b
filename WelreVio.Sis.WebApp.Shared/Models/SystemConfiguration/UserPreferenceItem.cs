namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One stored preference of the signed-in user (a name and a text value per application), with
/// the users and roles it is shared with.
/// </summary>
public class UserPreferenceItem
{
    public int Id { get; set; }

    public string? AppName { get; set; }

    public string Name { get; set; } = string.Empty;

    public string? Value { get; set; }

    public List<int>? UsersId { get; set; }

    public List<int>? RolesId { get; set; }

    /// <summary>
    /// The value read as a number; null when it is missing or not a number.
    /// </summary>
    public int? GetIntValue()
    {
        return int.TryParse(Value, out var value) ? value : null;
    }

    /// <summary>
    /// The value read as "True" or "False"; false when it is missing or neither.
    /// </summary>
    public bool GetBoolValue()
    {
        return bool.TryParse(Value, out var value) && value;
    }
}
