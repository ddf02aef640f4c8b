/*
 * Link from one course to another, with a link type and an optional grade percentage.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class CourseLinkListModel
{
    public string? Code { get; set; }

    public int CourseId { get; set; }

    public int Id { get; set; }

    public string? LinkType { get; set; }

    public int LinkedCourseId { get; set; }

    public string? Name { get; set; }

    public int? PercentOfGrade { get; set; }
}
