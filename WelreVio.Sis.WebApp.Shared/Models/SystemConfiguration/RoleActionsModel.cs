namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The rules of one role to save.
/// </summary>
public class RoleActionsModel
{
    public int RoleId { get; set; }

    public List<RoleActionModel> Actions { get; set; } = new();
}
