/*
 * A workflow on one entity descriptor, with a type id, an active flag and an optional starting
 * action; the display name and module display name are required and fail validation when blank.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One workflow.
/// </summary>
public class WorkflowModel
{
    public int Id { get; set; }

    public string? WorkflowName { get; set; }

    [Required]
    public string? NameDisplay { get; set; }

    [Required]
    public string? ModuleNameDisplay { get; set; }

    public string? EntityName { get; set; }

    public int WorkflowEntityDescriptorId { get; set; }

    public int? ActionStartId { get; set; }

    public int WorkflowTypeId { get; set; }

    public bool IsActive { get; set; }
}
