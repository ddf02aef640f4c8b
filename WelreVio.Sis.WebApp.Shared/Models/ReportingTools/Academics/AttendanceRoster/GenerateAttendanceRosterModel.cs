/*
 * Asks for an attendance roster of the listed term course sections between two date-times.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.AttendanceRoster;

public class GenerateAttendanceRosterModel
{
    public List<int> TermCourseSectionIds { get; set; } = new();

    public DateTime StartDateTime { get; set; }

    public DateTime EndDateTime { get; set; }
}
