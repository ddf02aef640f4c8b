namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// An applicant group being added or updated.
/// </summary>
public class ApplicantGroupEditModel
{
    public int Id { get; set; }
}
