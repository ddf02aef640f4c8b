namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One user an applicant group is shared with.
/// </summary>
public class ApplicantGroupSharedUserListModel
{
    public int Id { get; set; }
}
