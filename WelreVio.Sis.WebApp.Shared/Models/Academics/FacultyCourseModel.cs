/*
 * Describes one course section by course, section and term names, with a string Key and integer
 * counts of students, pending students and required assignments.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class FacultyCourseModel
{
    public string? CourseCode { get; set; }

    public string? CourseName { get; set; }

    public int Id { get; set; }

    public string? Key { get; set; }

    public int PendingStudentCount { get; set; }

    public int RequiredAssignments { get; set; }

    public string? SectionCode { get; set; }

    public int StudentCount { get; set; }

    public string? TermName { get; set; }
}
