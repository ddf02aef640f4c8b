/*
 * Flat row of an attendance report: one attendance record with its course section, term, program,
 * shift and student status, plus the student's advisors, the primary instructor, who posted it,
 * and unit counts.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;

public class AttendanceQueryModel
{
    public string? AcademicsAdvisor { get; set; }

    public string? AdmissionsAdvisor { get; set; }

    public string? Attendance { get; set; }

    public DateTime? AttendanceDate { get; set; }

    public string? CareerServicesAdvisor { get; set; }

    public string? Comment { get; set; }

    public DateTime? CompletionDate { get; set; }

    public string? CourseCode { get; set; }

    public string? CourseName { get; set; }

    public string? CourseSection { get; set; }

    public DateTime? DateAdded { get; set; }

    public DateTime? DateMakeUp { get; set; }

    public DateTime? DatePosted { get; set; }

    /// <summary>
    /// StartTime and EndTime are strings while the dates are DateTime?, so times sort and compare
    /// as text, not as times.
    /// </summary>
    public string? EndTime { get; set; }

    public DateTime? ExpectedCompletionDate { get; set; }

    public string? FinancialAidAdvisor { get; set; }

    public string? FullName { get; set; }

    public string? InternationalAdvisor { get; set; }

    /// <summary>
    /// A plain bool, so a missing value reads as false rather than unknown.
    /// </summary>
    public bool IsExcused { get; set; }

    public DateTime? LastDateAttended { get; set; }

    public decimal? MakeUpUnits { get; set; }

    public string? PostedByName { get; set; }

    public string? PrimaryInstructor { get; set; }

    public string? ProgramCode { get; set; }

    public string? ProgramName { get; set; }

    public string? ShiftCode { get; set; }

    public string? ShiftName { get; set; }

    public DateTime? StartDate { get; set; }

    public string? StartTime { get; set; }

    public string? StudentAccountAdvisor { get; set; }

    /// <summary>
    /// StudentId and IsExcused are the only non-nullable fields; every other field may be null.
    /// </summary>
    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? StudentStatusCode { get; set; }

    public string? StudentStatusName { get; set; }

    public string? TermCode { get; set; }

    public string? TermName { get; set; }

    /// <summary>
    /// Unit counts are nullable decimals, so fractional units are kept and a missing count is null,
    /// not 0.
    /// </summary>
    public decimal? UnitsAbsent { get; set; }

    public decimal? UnitsAttended { get; set; }

    public decimal? UnitsTotal { get; set; }
}
