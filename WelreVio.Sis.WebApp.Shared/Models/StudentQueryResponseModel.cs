/*
 * Holds one student row of a query result. It has every field of
 * StudentEnrollmentSearchResponseModel under the same names, plus name parts, PersonId, visa
 * status, international and pending-request flags, current enrollment level and lead creation
 * date.
 */
namespace WelreVio.Sis.WebApp.Shared.Models;

public class StudentQueryResponseModel
{
    /// <summary>
    /// Id, StudentId and PersonId are three separate ints, and nothing here links one to another.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Name sits beside FirstName and LastName; nothing here builds it from them.
    /// </summary>
    public string? Name { get; set; }

    public string? StudentIdentifier { get; set; }

    public int PersonId { get; set; }

    public string? CampusName { get; set; }

    public string? StatusName { get; set; }

    public string? ProgramName { get; set; }

    public bool HasPendingRequests { get; set; }

    public int InstitutionId { get; set; }

    public int StatusTypeId { get; set; }

    public bool IsInternationalStudent { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public int? VisaStatusId { get; set; }

    public string? VisaStatusName { get; set; }

    public int StudentId { get; set; }

    public string? CampusCode { get; set; }

    public int? CampusId { get; set; }

    public string? CatalogCode { get; set; }

    public string? CatalogName { get; set; }

    public string? CipCode { get; set; }

    public string? CipName { get; set; }

    public decimal? CreditsComplete { get; set; }

    public decimal? CreditsTaking { get; set; }

    public string? InstitutionName { get; set; }

    public decimal? OverallGpa { get; set; }

    public string? ProgramCode { get; set; }

    public string? SapStatusCode { get; set; }

    public string? SapStatusName { get; set; }

    public string? ShiftCode { get; set; }

    public string? ShiftName { get; set; }

    public string? StartTermCode { get; set; }

    public string? StartTermName { get; set; }

    public string? StatusCode { get; set; }

    public string? StatusStyle { get; set; }

    public string? CurrentEnrollmentLevel { get; set; }

    /// <summary>
    /// Non-nullable, so an unset value reads as DateTime.MinValue rather than null.
    /// </summary>
    public DateTime LeadCreationDate { get; set; }
}
