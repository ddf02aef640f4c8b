namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// The actions of a workflow to update at once.
/// </summary>
public class BatchAddUpdateActionModel
{
    public List<ActionModel> Data { get; set; } = new();
}
