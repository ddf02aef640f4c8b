using WelreVio.Sis.WebApp.Shared.Models.Academics;

namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>The week-day arithmetic that weekly meeting times and schedule template patterns share.</summary>
internal static class ScheduleDays
{
    /// <summary>The DayOfWeek numbers (Sunday 0 to Saturday 6) whose flag is set.</summary>
    public static int[] From(params bool[] sundayToSaturday) =>
        Enumerable.Range(0, 7).Where(day => sundayToSaturday[day]).ToArray();

    /// <summary>
    /// The days from start to end (whole days) on the given week days, in every weeksApart-th week
    /// counted from the week of start.
    /// </summary>
    public static IEnumerable<DateTime> Dates(DateTime start, DateTime end, IEnumerable<int>? daysOfWeek, int weeksApart)
    {
        var days = (daysOfWeek ?? Enumerable.Empty<int>()).ToHashSet();
        var firstWeek = start.Date.AddDays(-(int)start.DayOfWeek);
        for (var date = start.Date; date <= end.Date; date = date.AddDays(1))
        {
            var week = (int)((date - firstWeek).TotalDays / 7);
            if (days.Contains((int)date.DayOfWeek) && week % Math.Max(weeksApart, 1) == 0)
            {
                yield return date;
            }
        }
    }

    /// <summary>A dated meeting of a weekly meeting time (the parent) at the given times of day.</summary>
    public static TermCourseSectionSpecificMeetingTimeModel Meeting(DateTime date, DateTime? startTime, DateTime? endTime, TermCourseSectionMeetingTimeModel parent) => new()
    {
        Date = date,
        StartTime = startTime.HasValue ? date + startTime.Value.TimeOfDay : null,
        EndTime = endTime.HasValue ? date + endTime.Value.TimeOfDay : null,
        DaysOfWeek = date.DayOfWeek.ToString(),
        ParentId = parent.Id,
        MeetingTypeId = parent.MeetingTypeId,
        FacultyIds = parent.FacultyIds.ToList(),
        BuildingId = parent.BuildingId,
        BuildingName = parent.BuildingName ?? string.Empty,
        RoomId = parent.RoomId,
        RoomName = parent.RoomName ?? string.Empty
    };
}
