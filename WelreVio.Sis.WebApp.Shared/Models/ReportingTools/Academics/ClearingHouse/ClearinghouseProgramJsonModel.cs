/*
 * One ProgramData entry, tied back to its report student row and student by Id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;

public class ClearinghouseProgramJsonModel
{
    public int Id { get; set; }

    public int ClearingHouseReportStudentId { get; set; }

    public int StudentId { get; set; }
}
