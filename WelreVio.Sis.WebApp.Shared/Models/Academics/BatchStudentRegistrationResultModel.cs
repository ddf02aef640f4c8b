namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// Whether one student's registration of a batch went through.
/// </summary>
public class BatchStudentRegistrationResultModel
{
    public int StudentId { get; set; }

    public int TermCourseSectionId { get; set; }

    public bool IsOk { get; set; }
}
