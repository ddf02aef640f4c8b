using System.ComponentModel.DataAnnotations;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
namespace WelreVio.Sis.WebApp.Shared.Models;

public class TermCourseSectionMeetingTimeModel : ObservableModel
{
    public int? BuildingId { get; set => Set(ref field, value); }

    public string? BuildingName { get; set => Set(ref field, value); }

    public DateTime? Date { get; set => Set(ref field, value); }

    public List<int> DaysOfWeek { get; set => Set(ref field, value); } = new();

    public DateTime? EndTime { get; set => Set(ref field, value); }

    public List<int> FacultyIds { get; set => Set(ref field, value); } = new();

    public int Id { get; set => Set(ref field, value); }

    public bool IsOnline { get; set => Set(ref field, value); }

    [Range(1, int.MaxValue)]
    public int MeetingTypeId { get; set => Set(ref field, value); }

    public bool OnFriday { get; set => Set(ref field, value); }

    public bool OnMonday { get; set => Set(ref field, value); }

    public bool OnSaturday { get; set => Set(ref field, value); }

    public bool OnSunday { get; set => Set(ref field, value); }

    public bool OnThursday { get; set => Set(ref field, value); }

    public bool OnTuesday { get; set => Set(ref field, value); }

    public bool OnWednesday { get; set => Set(ref field, value); }

    public int? ParentId { get; set => Set(ref field, value); }

    public int? RoomId { get; set => Set(ref field, value); }

    public string? RoomName { get; set => Set(ref field, value); }

    public int? ScheduleTemplateId { get; set => Set(ref field, value); }

    public DateTime? StartTime { get; set => Set(ref field, value); }

    /// <summary>The names of the meeting's faculty (FacultyIds), as the grid shows them.</summary>
    public string? FacultyNames { get; set; }

    /// <summary>Fills FacultyNames with the names of the faculty among the given ones whose ids the meeting holds.</summary>
    public void SetFacultyNames(IEnumerable<FacultyListModel>? faculty)
    {
        FacultyNames = string.Join(", ", (faculty ?? Enumerable.Empty<FacultyListModel>())
            .Where(f => FacultyIds.Contains(f.Id))
            .Select(f => f.Name));
    }

    /// <summary>The days the meeting is held on, as DayOfWeek numbers (Sunday 0 to Saturday 6), from its day flags.</summary>
    public int[] GetDaysArray() => ScheduleDays.From(OnSunday, OnMonday, OnTuesday, OnWednesday, OnThursday, OnFriday, OnSaturday);

    /// <summary>
    /// One dated meeting for each day from start to end (whole days) that falls on one of the given
    /// week days, at this meeting's times, place, type and faculty, with this meeting as parent.
    /// </summary>
    public List<TermCourseSectionSpecificMeetingTimeModel> GetCalendarItems(DateTime start, DateTime end, List<int> daysOfWeek) =>
        ScheduleDays.Dates(start, end, daysOfWeek, 1)
            .Select(date => ScheduleDays.Meeting(date, StartTime, EndTime, this))
            .ToList();
}
