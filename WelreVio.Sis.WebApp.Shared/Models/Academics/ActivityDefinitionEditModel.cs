/*
 * Editable activity definition with code, name and flags for active and graded.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class ActivityDefinitionEditModel
{
    public string? Code { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public bool IsGraded { get; set; }

    public string? Name { get; set; }
}
