/*
 * Describes a student's organization membership as a query row: student names, campus, program,
 * status, organization and type, a required start date and an optional end date.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentOrganziationQueryResponseModel
{
    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? Name { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? CampusName { get; set; }

    public string? ProgramName { get; set; }

    public string? StatusName { get; set; }

    public string? StudentOrganizationName { get; set; }

    public string? StudentOrganizationTypeName { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime? EndDate { get; set; }
}
