namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The rule of one role on one application action.
/// </summary>
public class RoleActionModel
{
    public int ApplicationActionId { get; set; }

    public bool IsAllowed { get; set; }

    public bool IsDenied { get; set; }

    public bool IsReadonly { get; set; }
}
