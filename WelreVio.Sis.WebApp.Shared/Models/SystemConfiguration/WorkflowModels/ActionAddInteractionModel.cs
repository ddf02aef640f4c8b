namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// An action that adds an interaction to the student.
/// </summary>
public class ActionAddInteractionModel : ActionModel
{
    public int InteractionDefinitionId { get; set; }

    public int InteractionStatusId { get; set; }

    public string? Subject { get; set; }

    public string? Department { get; set; }

    public int? StaffPersonId { get; set; }

    public int? AdvisorId { get; set; }

    public int? DueDateCount { get; set; }

    public string? InteractionDetail { get; set; }

    public string? FollowupNotes { get; set; }
}
