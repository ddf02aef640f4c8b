/*
 * Book linked to a course, carrying the course-link fields of CourseLinkListModel plus price and
 * description, without sharing a type with it.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class BookListModel
{
    public int BookId { get; set; }

    public string? Code { get; set; }

    public int CourseId { get; set; }

    public int Id { get; set; }

    public string LinkType { get; set; } = string.Empty;

    public int LinkedCourseId { get; set; }

    public string? Name { get; set; }

    public int? PercentOfGrade { get; set; }

    public string? Description { get; set; }

    public bool IsActive { get; set; }

    public decimal? Price { get; set; }
}
