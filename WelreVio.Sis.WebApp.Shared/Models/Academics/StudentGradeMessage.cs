/*
 * Carries one student's letter grade, optional numeric grade and comments.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentGradeMessage
{
    public int StudentId { get; set; }

    public string? LetterGrade { get; set; }

    public decimal? NumericGrade { get; set; }

    public string? Comments { get; set; }
}
