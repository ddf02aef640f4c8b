/*
 * Describes a student organization with its code, name, description, active flag, and organization
 * type id and name.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentOrganizationModel
{
    public string? Code { get; set; }

    public string? Description { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }

    public int StudentOrganizationTypeId { get; set; }

    public string? StudentOrganizationTypeName { get; set; }
}
