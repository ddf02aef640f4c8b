namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// Role types compared with RoleTypeId of a user's roles (the home page shows the classes tile to faculty).
/// </summary>
public enum RoleType
{
    Faculty = 3
}
