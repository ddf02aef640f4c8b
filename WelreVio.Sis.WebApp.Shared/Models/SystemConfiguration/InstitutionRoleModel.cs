namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One role a user holds at an institution.
/// </summary>
public class InstitutionRoleModel
{
    public int Id { get; set; }

    public int RoleId { get; set; }

    public int? RoleTypeId { get; set; }

    public string? Name { get; set; }

    public string? RoleCode { get; set; }
}
