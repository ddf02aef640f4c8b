/*
 * Describes a transferred course for display: institution and course names and codes, the
 * equivalent course code, the term name, hours and whether it was accepted.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A course an applicant transfers in.
/// </summary>
public class ApplicantTransferCourseModel
{
    public int Id { get; set; }

    public int TransferCourseId { get; set; }

    public int TransferInstitutionId { get; set; }

    public string? TransferInstitutionName { get; set; }

    /// <summary>
    /// Name is separate from TransferCourseName and TransferInstitutionName; nothing here fills one
    /// from another.
    /// </summary>
    public string? Name { get; set; }

    public bool Accepted { get; set; }

    public string? TransferCourseCode { get; set; }

    public string? TransferCourseName { get; set; }

    public string? EquivalentCourseCode { get; set; }

    public string? TermName { get; set; }

    public decimal TransferCreditHours { get; set; }

    public decimal TransferClockHours { get; set; }
}
