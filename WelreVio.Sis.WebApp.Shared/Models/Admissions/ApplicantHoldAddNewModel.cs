namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A hold placed on every applicant of a group.
/// </summary>
public class ApplicantHoldAddNewModel
{
    public int Id { get; set; }
}
