namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One condition a trigger or filter can test.
/// </summary>
public class ConditionTypeModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Condition { get; set; }

    public string? AttributeType { get; set; }
}
