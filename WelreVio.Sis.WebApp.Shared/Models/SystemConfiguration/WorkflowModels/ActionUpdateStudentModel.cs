namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// An action that sets one property of the student to a value.
/// </summary>
public class ActionUpdateStudentModel : ActionModel
{
    public string? AttributeName { get; set; }

    public string? AttributeNameDisplay { get; set; }

    public string? AttributeDataType { get; set; }

    public string? AttributeValue { get; set; }

    public string? AttributeFkValueName { get; set; }
}
