/*
 * A clearing house report: its name, campus, term and configuration, the stored file's identifier
 * and original name, when it was added, and several string fields.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;

public class ClearingHouseReportModel
{
    public string? AcademicTermDH { get; set; }

    /// <summary>
    /// Nullable so an unset campus stays null and fails Required.
    /// </summary>
    [Required]
    public int? CampusId { get; set; }

    public string? CertificationDateFH { get; set; }

    public int ClearingHouseConfigurationId { get; set; }

    public DateTimeOffset DateAdded { get; set; }

    public int Id { get; set; }

    public string? Name { get; set; }

    public string? OriginalFileName { get; set; }

    /// <summary>
    /// Starts as an empty string, which Required rejects by default, so a value must be entered.
    /// </summary>
    [Required]
    public string StandardReportFlagEH { get; set; } = string.Empty;

    public string? StorageIdentifier { get; set; }

    /// <summary>
    /// A Range lower bound of 1 rejects the default 0, so a term must be chosen.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int TermId { get; set; }

    public string? TotalRecordCountKT { get; set; }

    public string? ReportingLevelGH { get; set; }
}
