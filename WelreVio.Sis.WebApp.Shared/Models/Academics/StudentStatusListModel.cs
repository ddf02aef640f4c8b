/*
 * Describes one entry in a student's status history: status, SAP status and enrollment level
 * before and after, the term, leave and re-entry dates, a comment, a reason, and whether the entry
 * was undone.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentStatusListModel
{
    public DateTime? DateEffective { get; set; }

    public int Id { get; set; }

    public string? PreviousSapStatusCode { get; set; }

    public string? PreviousSapStatusName { get; set; }

    /// <summary>
    /// Previous and current values come in pairs. The status ids are non-nullable ints, while SAP
    /// status and enrollment level arrive only as code and name strings.
    /// </summary>
    public int PreviousStatusId { get; set; }

    public string? SapStatusCode { get; set; }

    public string? SapStatusName { get; set; }

    public int StatusId { get; set; }

    public string? PreviousStudentStatusName { get; set; }

    public string? StudentStatusName { get; set; }

    public string? TermCode { get; set; }

    public string? TermName { get; set; }

    public string? PreviousEnrollmentLevelName { get; set; }

    public string? EnrollmentLevelName { get; set; }

    public DateTime? LeaveStartDate { get; set; }

    public DateTime? LeaveEndDate { get; set; }

    public DateTime? LastDateAttended { get; set; }

    public DateTime? DateOfDetermination { get; set; }

    public string? Comment { get; set; }

    public bool IsUndone { get; set; }

    public string? Reason { get; set; }

    public DateTime? ReentryStartDate { get; set; }

    public string? ReentryStartTerm { get; set; }
}
