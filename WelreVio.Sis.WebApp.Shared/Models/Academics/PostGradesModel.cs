namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// Pairs a TermCourseSectionId with a list of StudentGradeMessage entries.
/// </summary>
public class PostGradesModel
{
    public int TermCourseSectionId { get; set; }

    public List<StudentGradeMessage> StudentGradeMessages { get; set; } = new();
}
