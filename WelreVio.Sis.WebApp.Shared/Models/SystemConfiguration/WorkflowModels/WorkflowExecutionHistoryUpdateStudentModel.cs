namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// The update-student step of a workflow run: the property changed, from which value to which.
/// </summary>
public class WorkflowExecutionHistoryUpdateStudentModel : WorkflowExecutionHistoryModel
{
    public string? AttributeNameDisplay { get; set; }

    public string? ProviousAttributeValue { get; set; }

    public string? NewAttributeValue { get; set; }
}
