/*
 * Holds one student's attendance at one dated section meeting: units attended, absent, made up and
 * total, next to the student's name, identifier, program and statuses. A row can be copied, so an
 * edit can be made on a separate instance.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// A student's attendance at one dated meeting of a section (Id is the meeting's id, Date its day).
/// </summary>
public class SpecificMeetingTimesStudentAttendancesModel
{
    /// <summary>
    /// Declaring the copy constructor removes the implicit parameterless one, so this keeps `new
    /// SpecificMeetingTimesStudentAttendancesModel()` and object initialisers working.
    /// </summary>
    public SpecificMeetingTimesStudentAttendancesModel()
    {
    }

    /// <summary>A copy of another row, so that editing the copy leaves the row as it was.</summary>
    public SpecificMeetingTimesStudentAttendancesModel(SpecificMeetingTimesStudentAttendancesModel other)
    {
        // Every property is a value type or a string, so assigning member by member gives a copy
        // that shares nothing mutable with the other row. A property added to the class must also
        // be copied here, or the copy keeps its default value.
        Id = other.Id;
        Date = other.Date;
        AttendanceTextValue = other.AttendanceTextValue;
        FullName = other.FullName;
        MakeUpUnits = other.MakeUpUnits;
        ProfilePicturePath = other.ProfilePicturePath;
        ProgramName = other.ProgramName;
        Status = other.Status;
        StatusDate = other.StatusDate;
        StatusName = other.StatusName;
        StudentAttendanceId = other.StudentAttendanceId;
        StudentId = other.StudentId;
        StudentIdentifier = other.StudentIdentifier;
        StudentStatusName = other.StudentStatusName;
        UnitsAbsent = other.UnitsAbsent;
        UnitsAttended = other.UnitsAttended;
        UnitsTotal = other.UnitsTotal;
    }

    public int Id { get; set; }

    public DateOnly Date { get; set; }

    public string? AttendanceTextValue { get; set; }

    public string? FullName { get; set; }

    public decimal? MakeUpUnits { get; set; }

    public string? ProfilePicturePath { get; set; }

    public string? ProgramName { get; set; }

    public string? Status { get; set; }

    public DateTimeOffset? StatusDate { get; set; }

    public string? StatusName { get; set; }

    public int? StudentAttendanceId { get; set; }

    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? StudentStatusName { get; set; }

    public decimal? UnitsAbsent { get; set; }

    public decimal? UnitsAttended { get; set; }

    public decimal? UnitsTotal { get; set; }
}
