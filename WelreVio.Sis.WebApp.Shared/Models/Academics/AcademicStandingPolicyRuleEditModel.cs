/*
 * One rule within an academic standing policy, with optional hour, GPA and attendance bounds and
 * the statuses and notification template it names for when it is met.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class AcademicStandingPolicyRuleEditModel
{
    public int AcademicStandingPolicyId { get; set; }

    public string? Comment { get; set; }

    public int? DesignationId { get; set; }

    public int? GradeLevelId { get; set; }

    public decimal? HighHours { get; set; }

    public decimal? LowHours { get; set; }

    public decimal? MaximumGpa { get; set; }

    public decimal? MaximumPercentAttended { get; set; }

    public decimal? MinimumGpa { get; set; }

    public decimal? MinimumPercentAttended { get; set; }

    public int? PreviousAcademicStandingStatusId { get; set; }

    public int? RuleMetNotificationTemplateId { get; set; }

    public int Sequence { get; set; }

    public int ViewModelId { get; set; }

    public int? SetStudentStatusWhenRuleMet { get; set; }

    /// <summary>
    /// Not nullable, unlike SetStudentStatusWhenRuleMet, so an unset value reads as 0.
    /// </summary>
    public int SetAcademicStandingStatusWhenRuleMet { get; set; }
}
