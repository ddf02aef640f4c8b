/*
 * Carries a graduation honor policy's settings and its rules, with annotations for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GraduationHonorPolicyEditModel
{
    /// <summary>
    /// Starts as an empty string, which Required rejects, so Basis must be set before the model
    /// validates.
    /// </summary>
    [Required]
    public string Basis { get; set; } = string.Empty;

    public string? Code { get; set; }

    public int Id { get; set; }

    /// <summary>
    /// Range(1, int.MaxValue) fails on the default 0, so a GpaType must be chosen.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int InstitutionGpaTypeId { get; set; }

    public bool IsActive { get; set; }

    public decimal? MaximumHoursCompleted { get; set; }

    public decimal? MinimumHoursCompleted { get; set; }

    public decimal? MinimumInstitutionHours { get; set; }

    public string? Name { get; set; }

    public string? PolicyType { get; set; }

    public List<GraduationHonorPolicyRuleEditModel> Rules { get; set; } = new();
}
