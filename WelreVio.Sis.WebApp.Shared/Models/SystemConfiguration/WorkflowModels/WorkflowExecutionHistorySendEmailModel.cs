namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// The e-mail step of a workflow run: to whom, with which subject and e-mail type.
/// </summary>
public class WorkflowExecutionHistorySendEmailModel : WorkflowExecutionHistoryModel
{
    public string? EmailAddress { get; set; }

    public string? SubjectLine { get; set; }

    public string? EmailTypeName { get; set; }
}
