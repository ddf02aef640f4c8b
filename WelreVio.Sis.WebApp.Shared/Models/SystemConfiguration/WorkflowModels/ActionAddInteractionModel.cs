/*
 * Extends ActionModel with the fields of the interaction to create.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// An action that adds an interaction to the student.
/// </summary>
public class ActionAddInteractionModel : ActionModel
{
    /// <summary>
    /// A range starting at 1 rejects the int default of 0, so an action saved with no definition
    /// chosen fails validation; InteractionStatusId below follows the same rule.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int InteractionDefinitionId { get; set; }

    [Range(1, int.MaxValue)]
    public int InteractionStatusId { get; set; }

    [Required]
    public string? Subject { get; set; }

    public string? Department { get; set; }

    public int? StaffPersonId { get; set; }

    public int? AdvisorId { get; set; }

    public int? DueDateCount { get; set; }

    public string? InteractionDetail { get; set; }

    public string? FollowupNotes { get; set; }
}
