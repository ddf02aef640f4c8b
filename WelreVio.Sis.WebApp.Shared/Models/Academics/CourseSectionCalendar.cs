namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// A course section laid out week by week: the weeks from the one the section starts in to the
/// one it ends in, and each meeting of the section placed in its week.
/// </summary>
public class CourseSectionCalendar
{
    /// <summary>The first day (Sunday) of the week the section starts in.</summary>
    public DateTime FirstWeekStart { get; set; }

    public List<CourseSectionCalendarWeek> Weeks { get; set; } = new();

    public List<CourseSectionCalendarMeetingTime> MeetingTimes { get; set; } = new();

    /// <summary>All the meetings' time together.</summary>
    public TimeSpan TotalTime => MeetingTimes.Aggregate(TimeSpan.Zero, (total, m) => total + m.MeetingLength);

    /// <summary>The whole hours of the total time, e.g. 26 for 26h15.</summary>
    public int GetHours() => (int)TotalTime.TotalHours;

    /// <summary>The minutes left over after the whole hours, e.g. 15 for 26h15.</summary>
    public int GetMinutes() => TotalTime.Minutes;
}
