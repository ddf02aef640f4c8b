namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// Describes one student offered for registration: name and status, a hold flag, catalog, program
/// and start term, term credits, and course sections of interest and of need.
/// </summary>
public class RegistrationStudentSelectionModel
{
    public string? FullName { get; set; }

    public bool IsOnRegistrationHold { get; set; }

    public string? StatusName { get; set; }

    public int StudentId { get; set; }

    public string? StudentName { get; set; }

    public int StudentStatusTypeId { get; set; }

    /// <summary>
    /// A string kept apart from the CourseSectionsOfInterest list, and nothing here converts one
    /// into the other.
    /// </summary>
    public string? TermCourseSectionsOfInterest { get; set; }

    public int UniqueId { get; set; }

    public string? CatalogName { get; set; }

    public string? ProgramName { get; set; }

    public string? StartTermName { get; set; }

    public string? StudentIdentifier { get; set; }

    public decimal? TermCredits { get; set; }

    public List<TermCourseSectionModel> CourseSectionsOfInterest { get; set; } = new();

    public List<TermCourseSectionModel> CourseSectionsOfNeed { get; set; } = new();
}
