namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// A trigger that fires when a property of the record changes to one of the given values.
/// </summary>
public class TriggerAttributeUpdateModel : TriggerModel
{
    public string? AttributeName { get; set; }

    public string? AttributeNameDisplay { get; set; }

    public string? AttributeDataType { get; set; }

    public int ConditionTypeId { get; set; }

    public string? PropertyValuesString { get; set; }

    public List<string>? PropertyValuesFkString { get; set; }
}
