namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// The applicants added to a group.
/// </summary>
public class ApplicantGroupMembersModel
{
    public int Id { get; set; }
}
