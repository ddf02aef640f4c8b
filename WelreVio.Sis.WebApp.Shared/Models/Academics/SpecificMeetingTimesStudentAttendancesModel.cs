namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class SpecificMeetingTimesStudentAttendancesModel
{
    public string? AttendanceTextValue { get; set; }

    public string? FullName { get; set; }

    public decimal? MakeUpUnits { get; set; }

    public string? ProfilePicturePath { get; set; }

    public string? ProgramName { get; set; }

    public string? Status { get; set; }

    public DateTime? StatusDate { get; set; }

    public string? StatusName { get; set; }

    public int? StudentAttendanceId { get; set; }

    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? StudentStatusName { get; set; }

    public decimal? UnitsAbsent { get; set; }

    public decimal? UnitsAttended { get; set; }

    public decimal? UnitsTotal { get; set; }
}
