namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One date and time value of a condition.
/// </summary>
public class DateValue
{
    public DateTime Value { get; set; }
}
