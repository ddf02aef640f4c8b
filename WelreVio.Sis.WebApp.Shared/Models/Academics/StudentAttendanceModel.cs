namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// A student's attendance at one dated meeting of a course section (GET Students/{id}/Attendance).
/// </summary>
public class StudentAttendanceModel
{
    public int TermCourseSectionId { get; set; }

    public string? CourseCode { get; set; }

    public string? CourseName { get; set; }

    public string? SectionCode { get; set; }

    public string? TermCode { get; set; }

    public DateOnly Date { get; set; }

    public decimal? UnitsAttended { get; set; }

    public decimal? UnitsAbsent { get; set; }

    public decimal? MakeUpUnits { get; set; }

    public decimal? UnitsTotal { get; set; }
}
