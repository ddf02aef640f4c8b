namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A note about an applicant.
/// </summary>
public class ApplicantNoteModel
{
    public int Id { get; set; }

    public string? Title { get; set; }

    public string? Description { get; set; }

    public int ApplicantNoteStatusId { get; set; }
}
