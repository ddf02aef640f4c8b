/*
 * Holds an evaluation's id and status with its list of evaluated students, which starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class SapEvaluationEditModel
{
    public int Id { get; set; }

    public string? EvaluationStatus { get; set; }

    public List<SapEvaluationStudentEditModel> SapEvaluationStudents { get; set; } = new();
}
