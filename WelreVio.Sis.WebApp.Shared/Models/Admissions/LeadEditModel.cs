/*
 * Holds a lead's identity, demographics, contact details and chosen campus, program, start term
 * and shift. Every lookup is a nullable id, so an unchosen value is null. InstitutionId and
 * LeadStatusId are plain ints that default to 0.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A lead being added or edited.
/// </summary>
public class LeadEditModel
{
    public int Id { get; set; }

    /// <summary>
    /// PersonId and StudentId are both nullable, so a lead may carry neither link.
    /// </summary>
    public int? PersonId { get; set; }

    public int? StudentId { get; set; }

    public int InstitutionId { get; set; }

    public string? FullName { get; set; }

    public int LeadStatusId { get; set; }

    public int? CampusId { get; set; }

    public int? ProgramId { get; set; }

    public int? StartTermId { get; set; }

    public int? ShiftId { get; set; }

    public int? CountryId { get; set; }

    public int? CitizenshipId { get; set; }

    public int? NationalityId { get; set; }

    public int? EthnicityId { get; set; }

    public int? RaceId { get; set; }

    /// <summary>
    /// Gender and sex are kept as separate ids, as are citizenship and nationality.
    /// </summary>
    public int? GenderId { get; set; }

    public int? SexId { get; set; }

    public int? PronounId { get; set; }

    public int? MaritalStatusId { get; set; }

    public bool SkipDuplicateCheck { get; set; }

    public string? Title { get; set; }

    public string? FirstName { get; set; }

    public string? MiddleName { get; set; }

    public string? LastName { get; set; }

    public string? AdditionalLastName { get; set; }

    public string? PreferredName { get; set; }

    public string? Suffix { get; set; }

    public DateTime? BirthDate { get; set; }

    public string? Address { get; set; }

    public string? Address2 { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? PhoneNumber { get; set; }

    /// <summary>
    /// EmailAddress and PersonalEmailAddress are two distinct fields.
    /// </summary>
    public string? EmailAddress { get; set; }

    public string? PersonalEmailAddress { get; set; }
}
