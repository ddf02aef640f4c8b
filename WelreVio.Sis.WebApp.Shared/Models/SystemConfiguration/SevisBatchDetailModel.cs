/*
 * Holds one row of a Sevis batch: the change id, the student and international student ids, names
 * and identifiers, visa and school codes, and the action as code and name. Every id is a plain
 * int, so unset ids read as 0.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

public class SevisBatchDetailModel
{
    public int Id { get; set; }

    public int SevisStudentChangeId { get; set; }

    public int StudentId { get; set; }

    public int InternationalStudentId { get; set; }

    public string? StudentName { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? SevisId { get; set; }

    public string? VisaCode { get; set; }

    public string? VisaType { get; set; }

    public string? SchoolCode { get; set; }

    public string? Code { get; set; }

    public string? Name { get; set; }

    public string? ActionCode { get; set; }

    public string? ActionName { get; set; }
}
