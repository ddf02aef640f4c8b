namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// One prerequisite rule of a course as the API sends it. Name tells the kind of rule
/// (REQUIRED_COURSE, MIN_GPA, ...); the typed subclasses carry the same values.
/// </summary>
public class CourseRule
{
    public CourseRule()
    {
    }

    public CourseRule(string name, int id)
    {
        Name = name;
        Id = id;
    }

    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public int? ItemId { get; set; }

    public int? ItemStatusId { get; set; }

    public decimal? MinimumValue { get; set; }

    public decimal? MaximumValue { get; set; }

    public bool AllowConcurrent { get; set; }

    public bool AllowInProgress { get; set; }
}
