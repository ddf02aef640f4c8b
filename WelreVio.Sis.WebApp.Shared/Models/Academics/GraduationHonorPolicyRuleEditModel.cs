/*
 * Describes one rule of a graduation honor policy: LowHours and HighHours, MinimumGpa and
 * MaximumGpa, an optional degree, designation and notification template, and an integer Sequence.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GraduationHonorPolicyRuleEditModel
{
    public string? Comment { get; set; }

    public int? DegreeId { get; set; }

    public int? DesignationId { get; set; }

    public int GraduationHonorPolicyId { get; set; }

    public decimal? HighHours { get; set; }

    public decimal? LowHours { get; set; }

    public decimal? MaximumGpa { get; set; }

    public decimal? MinimumGpa { get; set; }

    public int? RuleMetNotificationTemplateId { get; set; }

    /// <summary>
    /// Defaults to 0, so rules given no Sequence all share that value.
    /// </summary>
    public int Sequence { get; set; }

    public int ViewModelId { get; set; }

    public string? AutoFitAllColumnsAsync { get; set; }
}
