/*
 * A filter on one attribute of an entity descriptor, with a condition type id and values held
 * either as one string or, for foreign keys, as a list that may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One filter of a workflow.
/// </summary>
public class WorkflowFilterModel
{
    public int Id { get; set; }

    public int? WorkflowEntityDescriptorId { get; set; }

    public string? Name { get; set; }

    public string? AttributeName { get; set; }

    public string? AttributeNameDisplay { get; set; }

    public string? AttributeDataType { get; set; }

    public int ConditionTypeId { get; set; }

    public string? PropertyValuesString { get; set; }

    public List<string>? PropertyValuesFkString { get; set; }
}
