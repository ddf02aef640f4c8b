namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>One meeting of a section on its calendar.</summary>
public class CourseSectionCalendarMeetingTime
{
    public int WeekNumber { get; set; }

    public DateTime Date { get; set; }

    /// <summary>The day's name as a text key, e.g. "MONDAY".</summary>
    public string DayName { get; set; } = string.Empty;

    /// <summary>The start time as shown, e.g. "09:00 AM".</summary>
    public string? StartTimeDisplay { get; set; }

    public TimeSpan MeetingLength { get; set; }
}
