using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Models.Student;

/// <summary>
/// One student row of a batch status change, with the outcome of its post.
/// </summary>
public class BatchStudentStatusItemModel
{
    public int Id { get; set; }
    public int PersonId { get; set; }
    public string? Name { get; set; }
    public string? StudentIdentifier { get; set; }
    public string? Campus { get; set; }
    public string? Program { get; set; }
    public string? Status { get; set; }
    public bool IsSelected { get; set; }
    public bool IsApplicationReady { get; set; } = true;
    public string? Result { get; set; }
    public ApplicationStatusModel? application { get; set; }
    public ApplicantEditModel? applicant { get; set; }
}
