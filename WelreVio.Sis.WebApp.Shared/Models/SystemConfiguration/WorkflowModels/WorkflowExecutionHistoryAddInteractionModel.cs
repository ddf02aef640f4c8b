namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// The add-interaction step of a workflow run: the interaction created for the student.
/// </summary>
public class WorkflowExecutionHistoryAddInteractionModel : WorkflowExecutionHistoryModel
{
    public int? InteractionId { get; set; }

    public string? InteractionDefinitionName { get; set; }

    public string? InteractionStatusName { get; set; }

    public string? Department { get; set; }

    public int? StaffPersonId { get; set; }

    public string? Subject { get; set; }

    public string? InteractionDetail { get; set; }

    public string? FollowupNotes { get; set; }

    public DateTime? DateScheduled { get; set; }

    public DateTime? DueDate { get; set; }
}
