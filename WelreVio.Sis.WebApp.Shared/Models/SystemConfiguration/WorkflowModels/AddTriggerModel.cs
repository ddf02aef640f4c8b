namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// A trigger to add to a workflow.
/// </summary>
public class AddTriggerModel
{
    public TriggerModel? Data { get; set; }
}
