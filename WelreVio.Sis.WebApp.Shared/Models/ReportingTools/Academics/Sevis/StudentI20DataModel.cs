/*
 * One student's result in I20 data generation: Id, name, identifier, a message and whether it is
 * valid.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;

public class StudentI20DataModel
{
    public int StudentId { get; set; }

    public string? StudentName { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? Message { get; set; }

    public bool IsValid { get; set; }
}
