/*
 * Carries a campus for editing, with Required on name, code, city, state, zip, country, time zone
 * and OPEID. The other address fields, the tax fields, GlMapCode and the Sevis fields are
 * optional.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One campus as edited.
/// </summary>
public class CampusModel
{
    public int Id { get; set; }

    /// <summary>
    /// Required rejects null, empty and whitespace-only strings, e.g. a Name of "  " fails.
    /// </summary>
    [Required]
    public string? Name { get; set; }

    [Required]
    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public string? Address { get; set; }

    public string? Address2 { get; set; }

    [Required]
    public string? City { get; set; }

    [Required]
    public string? State { get; set; }

    [Required]
    public string? Zip { get; set; }

    /// <summary>
    /// int? gives Required something to check: null fails, whereas a plain int would always pass
    /// with 0.
    /// </summary>
    [Required]
    public int? CountryId { get; set; }

    [Required]
    public string? TimeZone { get; set; }

    public string? TaxpayerId { get; set; }

    public string? TccNumber { get; set; }

    [Required]
    public string? OPEID { get; set; }

    public string? GlMapCode { get; set; }

    public string? SourceSystemRecordId { get; set; }

    public bool EnableInternationalFields { get; set; }

    public bool SendToSevis { get; set; }

    public string? SevisSchoolCode { get; set; }

    public string? SevisSiteName { get; set; }

    public string? SevisEvProgramName { get; set; }

    public string? SevisPDSOIdentifier { get; set; }

    /// <summary>
    /// Nullable, so having no officer id stays distinct from 0.
    /// </summary>
    public int? SevisPDSOResponsibleOfficerId { get; set; }

    public bool RequirePdsoReview { get; set; }

    public string? SevisNotificationFlag { get; set; }
}
