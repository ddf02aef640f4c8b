namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A reason that can be given for moving an applicant to a status.
/// </summary>
public class ApplicantStatusChangeReasonModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
