/*
 * Describes an entity attribute by stored and display name and data type as text, plus table name
 * and schema when it is a foreign key.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One attribute of a workflow entity.
/// </summary>
public class WorkflowAttributeDescriptorModel
{
    public int Id { get; set; }

    public string? AttributeName { get; set; }

    public string? AttributeNameDisplay { get; set; }

    public string? AttributeDataType { get; set; }

    public string? TableNameFk { get; set; }

    public string? TableSchemaFk { get; set; }
}
