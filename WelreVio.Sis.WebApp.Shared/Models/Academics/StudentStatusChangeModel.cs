/*
 * Requests changing a student's status for a reason, with dates for acceptance, enrollment,
 * completion, leave, re-entry and determination, and an optional term and grade level.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentStatusChangeModel
{
    public int AcademicAdvisorId { get; set; }

    public DateTime? CompletionDate { get; set; }

    /// <summary>
    /// DateAccepted is the only non-nullable date, so it reads as default(DateTime) when unset; the
    /// two advisor ids likewise read as 0.
    /// </summary>
    public DateTime DateAccepted { get; set; }

    public DateTimeOffset? DateEffective { get; set; }

    public DateTime? DateEnrolled { get; set; }

    public DateTime? DateOfDetermination { get; set; }

    public int FinancialAidAdvisorId { get; set; }

    public int? GradeLevelId { get; set; }

    public DateTime? LastDateAttended { get; set; }

    public DateTime? LeaveEndDate { get; set; }

    public DateTime? LeaveStartDate { get; set; }

    public int? ReentryStartTermId { get; set; }

    public int StatusChangeReasonId { get; set; }

    public int StatusId { get; set; }

    public int StudentId { get; set; }

    public int? TermId { get; set; }

    public DateTime? ReentryStartDate { get; set; }

    public string? Comment { get; set; }
}
