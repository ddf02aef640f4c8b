/*
 * Summarizes a student record with its identifier, birth and start dates, both email addresses,
 * and campus, program, status and institution names. PersonId and both dates may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

public class StudentMatchModel
{
    public DateTime? BirthDate { get; set; }

    public int Id { get; set; }

    public int? PersonId { get; set; }

    public string? Name { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? EmailAddress { get; set; }

    public string? PersonalEmailAddress { get; set; }

    public string? CampusName { get; set; }

    public string? ProgramName { get; set; }

    public string? StatusName { get; set; }

    public string? InstitutionName { get; set; }

    public DateTime? StartDate { get; set; }
}
