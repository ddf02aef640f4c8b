/*
 * Carries a student's status and letter grade id for one activity schedule.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentFinalActivityMessage
{
    public int StudentId { get; set; }

    public string? Status { get; set; }

    public int LetterGradeId { get; set; }

    public int ActivityScheduleId { get; set; }
}
