namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A dependent of an international student, edited in the dependents grid.
/// </summary>
public class InternationalDependent
{
    public int Id { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? RelationshipToStudent { get; set; }

    public DateTime DateOfBirth { get; set; }

    /// <summary>A code from the SEVIS country list.</summary>
    public string? CountryOfBirth { get; set; }
}
