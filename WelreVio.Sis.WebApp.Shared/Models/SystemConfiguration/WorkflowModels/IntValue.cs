namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One whole-number value of a condition.
/// </summary>
public class IntValue
{
    public int Value { get; set; }
}
