namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One step of a workflow run.
/// </summary>
public class WorkflowExecutionHistoryModel
{
    public int Id { get; set; }

    public string? ActionName { get; set; }

    public DateTime? DateAdded { get; set; }
}
