/*
 * Describes a student's scheduled activity for display, pairing the definition and letter grade
 * ids with their names, plus status, optional date and student name.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentActivityModel
{
    public int ActivityDefinitionId { get; set; }

    public string? ActivityName { get; set; }

    public DateTime? ScheduledDate { get; set; }

    public int ActivityScheduleId { get; set; }

    public int LetterGradeId { get; set; }

    public string? LetterGradeName { get; set; }

    public string? Status { get; set; }

    public string? StudentFullName { get; set; }

    public int StudentId { get; set; }
}
