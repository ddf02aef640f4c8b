namespace WelreVio.Sis.WebApp.Shared.Models;

public class ScheduleTemplatePatternEditModel
{
    public int? FrequencyInWeeks { get; set; }

    public int? FrequencyType { get; set; }

    public int Id { get; set; }

    public string? Name { get; set; }

    public bool OnFriday { get; set; }

    public bool OnMonday { get; set; }

    public bool OnSaturday { get; set; }

    public bool OnSunday { get; set; }

    public bool OnThursday { get; set; }

    public bool OnTuesday { get; set; }

    public bool OnWednesday { get; set; }

    public int PatternType { get; set; }

    public string? PatternTypeName { get; set; }

    public DateTime? EndTime { get; set; }

    public DateTime? StartTime { get; set; }

    /// <summary>The days the pattern meets on, as DayOfWeek numbers (Sunday 0 to Saturday 6), from its day flags.</summary>
    public int[] GetDaysArray() => ScheduleDays.From(OnSunday, OnMonday, OnTuesday, OnWednesday, OnThursday, OnFriday, OnSaturday);

    /// <summary>
    /// One dated meeting of the weekly meeting time (recurringTime) for each day from start to end
    /// that falls on one of the given week days, every FrequencyInWeeks weeks, at the pattern's times.
    /// </summary>
    public List<Academics.TermCourseSectionSpecificMeetingTimeModel> GetCalendarItems(DateTime start, DateTime end, List<int> daysOfWeek, TermCourseSectionMeetingTimeModel recurringTime) =>
        ScheduleDays.Dates(start, end, daysOfWeek, FrequencyInWeeks ?? 1)
            .Select(date => ScheduleDays.Meeting(date, StartTime, EndTime, recurringTime))
            .ToList();

    public string? Code { get; set; }
}
