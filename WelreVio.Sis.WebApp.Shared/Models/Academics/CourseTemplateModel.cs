/*
 * Holds a course template's code, name and active flag with its course entries, and Courses starts
 * as an empty list rather than null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class CourseTemplateModel
{
    public string? Code { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }

    public List<CourseTemplateCourseModel> Courses { get; set; } = new();
}
