/*
 * Carries one course entry of a course template, linking a CourseId, StudentId and TermId with
 * display names and selection flags. CourseTemplateModel holds a list of these.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class CourseTemplateCourseModel
{
    public string? AvailabilityStatus { get; set; }

    public int CourseId { get; set; }

    public string? CourseSectionCode { get; set; }

    public int Id { get; set; }

    public bool IsCancelled { get; set; }

    public bool IsSelected { get; set; }

    public bool IsSelectedForRegistration { get; set; }

    public int StudentId { get; set; }

    /// <summary>
    /// Nullable, so an entry can exist without a term course section, while the other ids are plain
    /// ints that default to 0.
    /// </summary>
    public int? TermCourseSectionId { get; set; }

    public int TermId { get; set; }

    public int TermOrder { get; set; }

    public string? TermName { get; set; }

    public string? CourseName { get; set; }

    public string? CourseCode { get; set; }
}
