namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>An assignment of a course section: what is handed in, how, and by when.</summary>
public class TermCourseSectionAssignmentModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Description { get; set; }

    public string? SubmissionType { get; set; }

    public string? SubmissionTypeName { get; set; }

    public string? GradingMethodName { get; set; }

    public int? MaxWords { get; set; }

    public DateTimeOffset? SubmissionStartDate { get; set; }

    public DateTimeOffset? DueDate { get; set; }

    public DateTimeOffset? CutoffDate { get; set; }

    public DateTimeOffset? GradingReminderDate { get; set; }
}
