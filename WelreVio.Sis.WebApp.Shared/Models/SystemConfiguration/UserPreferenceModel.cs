using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The preferences the app reads at start: language and default institution, campus and term.
/// </summary>
public class UserPreferenceModel
{
    [Required]
    public string? Language { get; set; }

    [Required]
    [Range(1, int.MaxValue)]
    public int? DefaultInstitutionId { get; set; }

    public string? DefaultInstitutionName { get; set; }

    public int? DefaultCampusId { get; set; }

    public string? DefaultCampusName { get; set; }

    public int? DefaultTermId { get; set; }

    public string? DefaultTermName { get; set; }
}
