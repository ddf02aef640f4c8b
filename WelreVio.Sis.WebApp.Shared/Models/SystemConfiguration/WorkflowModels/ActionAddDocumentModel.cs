using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// An action that adds a document to the student.
/// </summary>
public class ActionAddDocumentModel : ActionModel
{
    public int DocumentDefinitionId { get; set; }

    [Range(1, int.MaxValue)]
    public int DocumentStatusId { get; set; }

    public string? Notes { get; set; }

    public int? DateDueCount { get; set; }
}
