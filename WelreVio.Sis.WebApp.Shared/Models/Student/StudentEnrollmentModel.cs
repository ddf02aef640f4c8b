/*
 * One enrollment line for a student: program, campus and status names.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Student;

public class StudentEnrollmentModel
{
    public int StudentId { get; set; }

    public string? ProgramName { get; set; }

    public string? CampusName { get; set; }

    public string? StudentStatusName { get; set; }
}
