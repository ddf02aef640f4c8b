/*
 * Carries a graduation processing batch: campus, program and status filters held both as strings
 * and as id lists, an evaluation status, and the batch's students.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GraduationProcessingEditModel
{
    public int Id { get; set; }

    /// <summary>
    /// The string and list forms are independent, and nothing here keeps them in step.
    /// </summary>
    public string? CampusIdString { get; set; }

    public string? ProgramIdString { get; set; }

    public string? StatusIdString { get; set; }

    public List<int> CampusIds { get; set; } = new();

    public List<int> ProgramIds { get; set; } = new();

    public List<int> StatusIds { get; set; } = new();

    public string? EvaluationStatus { get; set; }

    public string? Name { get; set; }

    public List<GraduationProcessingStudentEditModel> GraduationProcessingBatchStudents { get; set; } = new();
}
