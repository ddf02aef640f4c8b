namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One application action the signed-in user is authorized for.
/// </summary>
public class ApplicationActionItem
{
    public int Id { get; set; }

    public string DisplayName { get; set; } = string.Empty;

    public string ActionName { get; set; } = string.Empty;

    public bool IsDenied { get; set; }

    public bool IsReadonly { get; set; }
}
