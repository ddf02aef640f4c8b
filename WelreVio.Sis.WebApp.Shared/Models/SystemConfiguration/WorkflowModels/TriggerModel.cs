using System.Text.Json.Serialization;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One trigger of a workflow. A trigger is either a property change or a record creation; the
/// kind travels in the JSON so that a trigger read back is of the kind it was saved as.
/// </summary>
[JsonPolymorphic]
[JsonDerivedType(typeof(TriggerAttributeUpdateModel), "AttributeUpdate")]
[JsonDerivedType(typeof(TriggerObjectCreationModel), "ObjectCreation")]
public class TriggerModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
