namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// An entrance exam a program requires.
/// </summary>
public class ProgramExamModel
{
    public int Id { get; set; }

    public int ExamId { get; set; }
}
