using System.Text.Json.Serialization;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One step of a workflow run. Each kind of step has its own model; the kind travels in the JSON
/// as its action type number, as for <see cref="ActionModel"/> (2 email, 6 notification,
/// 7 document, 8 interaction, 9 student update, 10 hold). Status: 1 in progress, 2 failed,
/// 3 success.
/// </summary>
[JsonPolymorphic]
[JsonDerivedType(typeof(WorkflowExecutionHistorySendEmailModel), 2)]
[JsonDerivedType(typeof(WorkflowExecutionHistoryNotificationModel), 6)]
[JsonDerivedType(typeof(WorkflowExecutionHistoryAddDocumentModel), 7)]
[JsonDerivedType(typeof(WorkflowExecutionHistoryAddInteractionModel), 8)]
[JsonDerivedType(typeof(WorkflowExecutionHistoryUpdateStudentModel), 9)]
[JsonDerivedType(typeof(WorkflowExecutionHistoryAddUpdateHold), 10)]
public class WorkflowExecutionHistoryModel
{
    public int Id { get; set; }

    public string? ActionName { get; set; }

    public int? Status { get; set; }

    public DateTime? DateAdded { get; set; }
}
