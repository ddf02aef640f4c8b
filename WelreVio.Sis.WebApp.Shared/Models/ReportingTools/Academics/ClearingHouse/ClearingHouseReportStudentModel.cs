/*
 * One student in a clearing house report, with first and last name, a multiple-enrollments flag
 * and the student's program entries in ProgramData, which starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;

public class ClearingHouseReportStudentModel
{
    public string? C_FirstName { get; set; }

    public int ClearingHouseReportId { get; set; }

    public int ClearingHouseReportStudentId { get; set; }

    public string? E_LastName { get; set; }

    public bool HasMultipleEnrollments { get; set; }

    public int Id { get; set; }

    public int StudentId { get; set; }

    public List<ClearinghouseProgramJsonModel> ProgramData { get; set; } = new();
}
