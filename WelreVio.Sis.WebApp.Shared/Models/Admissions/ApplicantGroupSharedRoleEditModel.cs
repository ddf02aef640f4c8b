namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// The roles an applicant group is shared with.
/// </summary>
public class ApplicantGroupSharedRoleEditModel
{
    public int Id { get; set; }
}
