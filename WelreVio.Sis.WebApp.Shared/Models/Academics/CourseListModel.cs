namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class CourseListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    /// <summary>The text a picker shows for the course, such as "MATH101 - Algebra".</summary>
    public string? TextValue { get; set; }
}
