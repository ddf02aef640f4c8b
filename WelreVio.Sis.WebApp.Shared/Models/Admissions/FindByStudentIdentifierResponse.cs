namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// The student found for a student identifier.
/// </summary>
public class FindByStudentIdentifierResponse
{
    public int StudentId { get; set; }

    public int PersonId { get; set; }

    public string? FullName { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? StudentStatusName { get; set; }

    public string? ApplicantStatusName { get; set; }
}
