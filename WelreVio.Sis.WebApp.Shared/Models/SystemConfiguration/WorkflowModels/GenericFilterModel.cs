using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// The condition of a trigger or filter as edited: a property, a condition and the values, kept as text.
/// </summary>
public class GenericFilterModel
{
    public int Id { get; set; }

    public int WorkflowEntityDescriptorId { get; set; }

    public string? AttributeName { get; set; }

    public string? AttributeNameDisplay { get; set; }

    public string? AttributeDataType { get; set; }

    [Range(1, int.MaxValue)]
    public int ConditionTypeId { get; set; }

    public List<string> PropertyValues { get; set; } = new();

    public List<string>? PropertyValuesFkString { get; set; }

    public string? TableNameFk { get; set; }

    public string? TableSchemaFk { get; set; }

    public bool IsComplete { get; set; }
}
