/*
 * Holds lookups already resolved to display strings, such as status, campus, program, shift and
 * sponsor, rather than ids, so a row needs no further lookup to display.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One row of the applicants and leads grids, as the server-side grid query returns it.
/// </summary>
public class ApplicantGridQueryResultModel
{
    public int Id { get; set; }

    /// <summary>
    /// StudentId is nullable while Id is not, so a row can exist without a linked student.
    /// </summary>
    public int? StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? FullName { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? EmailAddress { get; set; }

    public string? PersonalEmailAddress { get; set; }

    public string? PhoneNumber { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? Status { get; set; }

    public string? Campus { get; set; }

    public string? Program { get; set; }

    public string? Catalog { get; set; }

    public string? StartTerm { get; set; }

    public string? Shift { get; set; }

    public string? Advisor { get; set; }

    public string? AdmissionType { get; set; }

    public string? ApplicantType { get; set; }

    public string? LeadSource { get; set; }

    public string? LeadCategory { get; set; }

    public string? Sponsor { get; set; }

    public string? SponsorDiscount { get; set; }

    public string? HighSchoolName { get; set; }

    public int? HighSchoolGradYear { get; set; }

    public string? VisaStatus { get; set; }

    /// <summary>
    /// This list is nullable, unlike the lists on the edit models, so a row with no interests may
    /// carry null rather than an empty list.
    /// </summary>
    public List<ReferenceItemModel>? Interests { get; set; }

    /// <summary>
    /// LeadCreationDate and DateAccepted are non-nullable and read DateTime.MinValue when unset,
    /// while the application dates between them are nullable.
    /// </summary>
    public DateTime LeadCreationDate { get; set; }

    public DateTime? ApplicationStartedDate { get; set; }

    public DateTime? DateSubmitted { get; set; }

    public DateTime DateAccepted { get; set; }
}
