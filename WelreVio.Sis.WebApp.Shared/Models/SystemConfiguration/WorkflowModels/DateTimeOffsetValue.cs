namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One date and time value with its offset.
/// </summary>
public class DateTimeOffsetValue
{
    public DateTimeOffset Value { get; set; }
}
