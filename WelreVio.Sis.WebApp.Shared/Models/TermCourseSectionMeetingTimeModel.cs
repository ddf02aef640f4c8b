namespace WelreVio.Sis.WebApp.Shared.Models;

public class TermCourseSectionMeetingTimeModel
{
    public int BuildingId { get; set; }

    public string? BuildingName { get; set; }

    public DateTime? Date { get; set; }

    public List<int> DaysOfWeek { get; set; } = new();

    public DateTime? EndTime { get; set; }

    public List<int> FacultyIds { get; set; } = new();

    public int Id { get; set; }

    public bool IsOnline { get; set; }

    public int MeetingTypeId { get; set; }

    public bool OnFriday { get; set; }

    public bool OnMonday { get; set; }

    public bool OnSaturday { get; set; }

    public bool OnSunday { get; set; }

    public bool OnThursday { get; set; }

    public bool OnTuesday { get; set; }

    public bool OnWednesday { get; set; }

    public int ParentId { get; set; }

    public int RoomId { get; set; }

    public string? RoomName { get; set; }

    public int? ScheduleTemplateId { get; set; }

    public DateTime? StartTime { get; set; }
}
