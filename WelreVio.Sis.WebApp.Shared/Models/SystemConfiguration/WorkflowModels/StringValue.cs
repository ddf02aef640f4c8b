namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One text value of a condition.
/// </summary>
public class StringValue
{
    public string? Value { get; set; }
}
