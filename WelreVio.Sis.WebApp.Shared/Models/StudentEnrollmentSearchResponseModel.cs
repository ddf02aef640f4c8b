/*
 * Holds one enrollment row from the global search: campus, catalog, program, shift, start term and
 * statuses each as code and name, plus credits and GPA. Only Id, StudentId, InstitutionId and
 * StatusTypeId are non-nullable.
 */
namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// One enrollment of a person found by the global search.
/// </summary>
public class StudentEnrollmentSearchResponseModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }

    public string? CampusCode { get; set; }

    public int? CampusId { get; set; }

    public string? CampusName { get; set; }

    public string? CatalogCode { get; set; }

    public string? CatalogName { get; set; }

    public string? CipCode { get; set; }

    public string? CipName { get; set; }

    /// <summary>
    /// The decimals are nullable, so a missing value stays null instead of showing 0, e.g. an
    /// enrollment without a GPA has OverallGpa null.
    /// </summary>
    public decimal? CreditsComplete { get; set; }

    public decimal? CreditsTaking { get; set; }

    public int InstitutionId { get; set; }

    public string? InstitutionName { get; set; }

    public decimal? OverallGpa { get; set; }

    public string? ProgramCode { get; set; }

    public string? ProgramName { get; set; }

    public string? SapStatusCode { get; set; }

    public string? SapStatusName { get; set; }

    public string? ShiftCode { get; set; }

    public string? ShiftName { get; set; }

    public string? StartTermCode { get; set; }

    public string? StartTermName { get; set; }

    public string? StatusCode { get; set; }

    public string? StatusName { get; set; }

    public string? StatusStyle { get; set; }

    public int StatusTypeId { get; set; }
}
