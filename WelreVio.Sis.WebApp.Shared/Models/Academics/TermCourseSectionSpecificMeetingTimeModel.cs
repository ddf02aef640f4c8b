/*
 * Holds one dated meeting of a course section, with its room, building, meeting type, faculty ids
 * and attendance counts. Every property except FacultyNames assigns through Set from
 * ObservableModel, using the C# field keyword for the compiler-generated backing store.
 * FacultyNames is a plain property filled from FacultyIds by SetFacultyNames. It is not refreshed
 * when FacultyIds or the faculty list changes, so the method must be called again after either
 * change.
 */
using WelreVio.Sis.WebApp.Shared.Models;
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCourseSectionSpecificMeetingTimeModel : ObservableModel
{
    public string? AttendanceUnits { get; set => Set(ref field, value); }

    public int? BuildingId { get; set => Set(ref field, value); }

    public string BuildingName { get; set => Set(ref field, value); } = string.Empty;

    public DateTime Date { get; set => Set(ref field, value); }

    public string? DaysOfWeek { get; set => Set(ref field, value); }

    public DateTime? EndTime { get; set => Set(ref field, value); }

    public List<int> FacultyIds { get; set => Set(ref field, value); } = new();

    public int Id { get; set => Set(ref field, value); }

    public int MeetingTimeStatusId { get; set => Set(ref field, value); }

    public int MeetingTypeId { get; set => Set(ref field, value); }

    public string? MeetingTypeName { get; set => Set(ref field, value); }

    public int? NbOfPostedAttendances { get; set => Set(ref field, value); }

    public int? NbOfStudents { get; set => Set(ref field, value); }

    public int? ParentId { get; set => Set(ref field, value); }

    public int? RoomId { get; set => Set(ref field, value); }

    public string RoomName { get; set => Set(ref field, value); } = string.Empty;

    public DateTime? StartTime { get; set => Set(ref field, value); }

    public int TermCourseSectionId { get; set => Set(ref field, value); }

    /// <summary>The names of the meeting's faculty (FacultyIds), as the grid shows them.</summary>
    public string? FacultyNames { get; set; }

    /// <summary>Fills FacultyNames with the names of the faculty among the given ones whose ids the meeting holds.</summary>
    public void SetFacultyNames(IEnumerable<FacultyListModel>? faculty)
    {
        // The result follows the order of the faculty sequence, not of FacultyIds, and ids with no
        // match are dropped. For example, FacultyIds [3, 7] with faculty ids 7, 3, 9 named B, A, C
        // gives "B, A". A null or empty faculty list yields an empty string, never null.
        FacultyNames = string.Join(", ", (faculty ?? Enumerable.Empty<FacultyListModel>())
            .Where(f => FacultyIds.Contains(f.Id))
            .Select(f => f.Name));
    }
}
