namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCourseSectionSpecificMeetingTimeModel
{
    public decimal? AttendanceUnits { get; set; }

    public int? BuildingId { get; set; }

    public string BuildingName { get; set; } = string.Empty;

    public DateTime Date { get; set; }

    public string? DaysOfWeek { get; set; }

    public DateTime? EndTime { get; set; }

    public List<int> FacultyIds { get; set; } = new();

    public int Id { get; set; }

    public int MeetingTimeStatusId { get; set; }

    public int MeetingTypeId { get; set; }

    public int NbOfPostedAttendances { get; set; }

    public int NbOfStudents { get; set; }

    public int? ParentId { get; set; }

    public int? RoomId { get; set; }

    public string RoomName { get; set; } = string.Empty;

    public DateTime? StartTime { get; set; }

    public int TermCourseSectionId { get; set; }
}
