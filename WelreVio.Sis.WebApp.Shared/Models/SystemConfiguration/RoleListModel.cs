/*
 * Holds a role as a list row. RoleTypeId is nullable here, unlike in RoleModel, so a listed role
 * may carry no type.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One role as listed.
/// </summary>
public class RoleListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public int? RoleTypeId { get; set; }

    public string? RoleTypeName { get; set; }
}
