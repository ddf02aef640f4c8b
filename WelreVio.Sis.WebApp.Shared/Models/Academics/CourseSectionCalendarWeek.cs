namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>One week of a section's calendar: from StartDate up to, not including, EndDate.</summary>
public class CourseSectionCalendarWeek
{
    public int WeekNumber { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }
}
