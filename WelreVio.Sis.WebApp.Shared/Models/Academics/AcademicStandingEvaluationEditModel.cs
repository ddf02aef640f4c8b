/*
 * Editable evaluation holding an id, status text and its student rows, which start as an empty
 * list.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class AcademicStandingEvaluationEditModel
{
    public int Id { get; set; }

    public string? EvaluationStatus { get; set; }

    public List<AcademicStandingEvaluationStudentEditModel> AcademicStandingEvaluationStudents { get; set; } = new();
}
