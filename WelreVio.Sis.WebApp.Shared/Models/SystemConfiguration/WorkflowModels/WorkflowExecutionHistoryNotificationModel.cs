namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// The notification step of a workflow run: recipient, message and whether a sender was set.
/// </summary>
public class WorkflowExecutionHistoryNotificationModel : WorkflowExecutionHistoryModel
{
    public string? RecipientName { get; set; }

    public string? Message { get; set; }

    public bool HasSender { get; set; }
}
