namespace WelreVio.Sis.WebApp.Shared.Models.Student;

/// <summary>
/// What the privacy page saves in one PUT to Students/{id}/StudentInformationReleases: the whole
/// list of releases and whether the student confirmed the disclosure and consent.
/// </summary>
public class StudentInformationReleaseMessage
{
    public List<StudentInformationReleaseModel> StudentInformationReleases { get; set; } = new();

    public bool HasConfirmedDisclosureAndConsent { get; set; }
}
