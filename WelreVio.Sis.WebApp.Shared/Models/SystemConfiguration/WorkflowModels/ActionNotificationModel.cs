namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// An action that sends a notification message, from a sender or a sender role.
/// </summary>
public class ActionNotificationModel : ActionModel
{
    public string? Message { get; set; }

    public int? SenderId { get; set; }

    public int? SenderRoleTypeId { get; set; }
}
