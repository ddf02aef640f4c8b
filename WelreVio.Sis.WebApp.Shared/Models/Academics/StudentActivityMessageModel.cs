/*
 * Carries a student's status and letter grade id for one scheduled activity.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentActivityMessageModel
{
    public int ActivityScheduleId { get; set; }

    public int StudentId { get; set; }

    public string? Status { get; set; }

    public int LetterGradeId { get; set; }
}
