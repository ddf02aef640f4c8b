namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A status an applicant note can have.
/// </summary>
public class ApplicantNoteStatusModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }
}
