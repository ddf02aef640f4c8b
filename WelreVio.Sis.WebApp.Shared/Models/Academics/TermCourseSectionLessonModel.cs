namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCourseSectionLessonModel
{
    public DateTime? StartDate { get; set; }
}
