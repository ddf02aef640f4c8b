namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One role an applicant group is shared with.
/// </summary>
public class ApplicantGroupSharedRoleListModel
{
    public int Id { get; set; }
}
