namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One decimal value of a condition.
/// </summary>
public class DecimalValue
{
    public decimal Value { get; set; }
}
