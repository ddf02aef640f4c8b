/*
 * Carries a student, activity definition, free-text status and optional scheduled date for
 * editing.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentActivityEditModel
{
    public int ActivityDefinitionId { get; set; }

    public int StudentId { get; set; }

    public string? Status { get; set; }

    public DateTime? ScheduledDate { get; set; }
}
