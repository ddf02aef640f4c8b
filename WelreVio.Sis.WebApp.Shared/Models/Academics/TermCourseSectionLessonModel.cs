namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>A lesson of a course section and the day it starts.</summary>
public class TermCourseSectionLessonModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public DateTime? StartDate { get; set; }
}
