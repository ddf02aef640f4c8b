namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One yes/no value of a condition.
/// </summary>
public class BoolValue
{
    public bool Value { get; set; }
}
