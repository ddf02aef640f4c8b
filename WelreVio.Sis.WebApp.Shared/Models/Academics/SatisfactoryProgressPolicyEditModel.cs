/*
 * Carries a satisfactory progress policy's basis, completion rate, maximum time frame, passed
 * status and notification template, and its rules.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class SatisfactoryProgressPolicyEditModel
{
    /// <summary>
    /// Starts as an empty string, which Required rejects, so Basis must be set before the model
    /// validates.
    /// </summary>
    [Required]
    public string Basis { get; set; } = string.Empty;

    public string? Code { get; set; }

    public decimal CompletionRate { get; set; }

    public int Id { get; set; }

    public bool IncludeTransferHours { get; set; }

    public bool IsActive { get; set; }

    public decimal MaximumTimeFrame { get; set; }

    public string? Name { get; set; }

    public int PassedNotificationTemplateId { get; set; }

    public int PassedSapStatusId { get; set; }

    public List<SatisfactoryProgressPolicyRuleEditModel> Rules { get; set; } = new();
}
