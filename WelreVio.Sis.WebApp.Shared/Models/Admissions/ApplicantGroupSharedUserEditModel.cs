namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// The users an applicant group is shared with.
/// </summary>
public class ApplicantGroupSharedUserEditModel
{
    public int Id { get; set; }
}
