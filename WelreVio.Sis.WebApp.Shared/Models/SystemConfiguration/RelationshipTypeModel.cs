/*
 * Holds one relationship type with a name, code and active flag; IsActive defaults to false.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One relationship type.
/// </summary>
public class RelationshipTypeModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }
}
