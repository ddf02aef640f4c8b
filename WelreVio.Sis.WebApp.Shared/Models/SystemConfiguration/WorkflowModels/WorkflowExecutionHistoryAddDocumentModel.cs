namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// The add-document step of a workflow run: the document requested for the student.
/// </summary>
public class WorkflowExecutionHistoryAddDocumentModel : WorkflowExecutionHistoryModel
{
    public string? DocumentDefinitionName { get; set; }

    public int? DocumentId { get; set; }

    public string? Notes { get; set; }

    public DateTime? DateRequested { get; set; }

    public DateTime? DateDue { get; set; }
}
