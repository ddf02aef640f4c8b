/*
 * Holds one satisfactory progress policy rule for editing: nullable hour, GPA and attendance
 * thresholds, a sequence, and int ids for the statuses and notification template that go with a
 * failed rule.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class SatisfactoryProgressPolicyRuleEditModel
{
    public string? Comment { get; set; }

    public int FailedNotificationTemplateId { get; set; }

    public decimal? HighHours { get; set; }

    public decimal? LowHours { get; set; }

    public decimal? MinimumGpa { get; set; }

    public decimal? MinimumPercentAttended { get; set; }

    public int PreviousSapStatusId { get; set; }

    public int SatisfactoryProgressPolicyId { get; set; }

    public int Sequence { get; set; }

    public int ViewModelId { get; set; }

    public int SetSapStatusWhenFailed { get; set; }

    public int SetStudentStatusWhenFailed { get; set; }
}
