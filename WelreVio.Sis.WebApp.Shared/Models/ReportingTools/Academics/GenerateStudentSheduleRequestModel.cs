/*
 * Asks for schedules for the listed students and terms; both lists start empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;

public class GenerateStudentSheduleRequestModel
{
    public List<int> StudentIds { get; set; } = new();

    public List<int> TermIds { get; set; } = new();
}
