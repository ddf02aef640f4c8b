/*
 * Describes one program enrollment of a student: program, campus, status, and optional start and
 * expected completion dates.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentProgramEnrollmentModel
{
    public int Id { get; set; }

    public string? ProgramName { get; set; }

    public string? CampusName { get; set; }

    public string? StatusName { get; set; }

    public DateTime? StartDate { get; set; }

    public DateTime? ExpectedCompletionDate { get; set; }
}
