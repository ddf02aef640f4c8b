using System.Text.Json.Serialization;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One action of a workflow. Each kind of action has its own model; the kind travels in the JSON
/// as its action type number (2 email, 6 notification, 7 document, 8 interaction, 9 student
/// update, 10 hold), so that an action read back is of the kind it was saved as.
/// </summary>
[JsonPolymorphic]
[JsonDerivedType(typeof(ActionSendEmailModel), 2)]
[JsonDerivedType(typeof(ActionNotificationModel), 6)]
[JsonDerivedType(typeof(ActionAddDocumentModel), 7)]
[JsonDerivedType(typeof(ActionAddInteractionModel), 8)]
[JsonDerivedType(typeof(ActionUpdateStudentModel), 9)]
[JsonDerivedType(typeof(ActionAddUpdateHoldModel), 10)]
public class ActionModel
{
    public int Id { get; set; }

    public int WorkflowId { get; set; }

    public string? Name { get; set; }

    public string? Description { get; set; }

    public int ActionType { get; set; }

    public int? ActionNextId { get; set; }
}
