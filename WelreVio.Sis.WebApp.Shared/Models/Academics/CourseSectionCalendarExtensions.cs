/*
 * Builds a week-by-week calendar for a course section. It gathers the meeting dates, then sizes
 * the week list to run from the Sunday on or before StartDate to the later of the last meeting and
 * EndDate. Finally it numbers and formats each meeting. All the work is synchronous, and the
 * returned task is already complete.
 */
using WelreVio.Sis.WebApp.Shared.Models;

namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public static class CourseSectionCalendarExtensions
{
    /// <summary>
    /// Lays the section out week by week. Its dated meetings (SpecificMeetingTimes) are placed as
    /// they are; a section without them has its weekly meeting times repeated on their week days
    /// from StartDate to EndDate.
    /// </summary>
    public static Task<CourseSectionCalendar> BuildCalendar(this TermCourseSectionModel section)
    {
        // Steps back DayOfWeek days, with Sunday as 0, so weeks begin on Sunday: a Wednesday start
        // (3) moves back three days.
        var calendar = new CourseSectionCalendar
        {
            FirstWeekStart = section.StartDate.Date.AddDays(-(int)section.StartDate.DayOfWeek)
        };

        var meetings = new List<(DateTime Date, DateTime? Start, DateTime? End)>();
        // Dated meetings replace the weekly pattern entirely; the two are never combined.
        if (section.SpecificMeetingTimes.Count > 0)
        {
            meetings.AddRange(section.SpecificMeetingTimes.Select(m => (m.Date.Date, m.StartTime, m.EndTime)));
        }
        else
        {
            // The range includes EndDate, and a weekly time set for several days yields one entry
            // per matching day.
            for (var day = section.StartDate.Date; day <= section.EndDate.Date; day = day.AddDays(1))
            {
                foreach (var time in section.MeetingTimes.Where(t => MeetsOn(t, day.DayOfWeek)))
                {
                    meetings.Add((day, time.StartTime, time.EndTime));
                }
            }
        }

        var lastDay = meetings.Count > 0 ? meetings.Max(m => m.Date) : section.EndDate.Date;
        if (section.EndDate.Date > lastDay)
        {
            lastDay = section.EndDate.Date;
        }

        // Each week's EndDate equals the next week's start.
        for (var start = calendar.FirstWeekStart; start <= lastDay; start = start.AddDays(7))
        {
            calendar.Weeks.Add(new CourseSectionCalendarWeek
            {
                WeekNumber = calendar.Weeks.Count + 1,
                StartDate = start,
                EndDate = start.AddDays(7)
            });
        }

        // Meetings are ordered by date, then by start time, and those without a start time sort
        // first within their day.
        foreach (var meeting in meetings.OrderBy(m => m.Date).ThenBy(m => m.Start?.TimeOfDay))
        {
            // The week number counts whole weeks from FirstWeekStart, so a meeting ten days in
            // gives 10/7 → 1, plus 1, which is week 2. The length is zero when a time is missing
            // or the end is not after the start.
            calendar.MeetingTimes.Add(new CourseSectionCalendarMeetingTime
            {
                Date = meeting.Date,
                WeekNumber = (int)((meeting.Date - calendar.FirstWeekStart).TotalDays / 7) + 1,
                DayName = meeting.Date.DayOfWeek.ToString().ToUpperInvariant(),
                StartTimeDisplay = meeting.Start?.ToString("hh:mm tt"),
                MeetingLength = meeting.Start.HasValue && meeting.End.HasValue && meeting.End.Value.TimeOfDay > meeting.Start.Value.TimeOfDay
                    ? meeting.End.Value.TimeOfDay - meeting.Start.Value.TimeOfDay
                    : TimeSpan.Zero
            });
        }

        return Task.FromResult(calendar);
    }

    /// <summary>
    /// Every DayOfWeek value is covered, with Sunday handled by the default arm.
    /// </summary>
    private static bool MeetsOn(TermCourseSectionMeetingTimeModel time, DayOfWeek day) => day switch
    {
        DayOfWeek.Monday => time.OnMonday,
        DayOfWeek.Tuesday => time.OnTuesday,
        DayOfWeek.Wednesday => time.OnWednesday,
        DayOfWeek.Thursday => time.OnThursday,
        DayOfWeek.Friday => time.OnFriday,
        DayOfWeek.Saturday => time.OnSaturday,
        _ => time.OnSunday
    };
}
