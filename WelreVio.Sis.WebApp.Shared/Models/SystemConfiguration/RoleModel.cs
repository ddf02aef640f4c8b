/*
 * Holds a role for editing. RoleTypeId is a plain int, so an unset type reads as 0 rather than
 * null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One role as edited.
/// </summary>
public class RoleModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public int RoleTypeId { get; set; }

    public string? AdvisementArea { get; set; }

    public bool IsActive { get; set; }
}
