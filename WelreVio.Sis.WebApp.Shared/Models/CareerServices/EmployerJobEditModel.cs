/*
 * Holds a job being edited, with checks that require an employer and a title.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// An employer job being added or edited.
/// </summary>
public class EmployerJobEditModel
{
    public int Id { get; set; }

    /// <summary>
    /// The range rejects 0, so a job without a chosen employer fails validation.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int EmployerId { get; set; }

    [Required]
    public string? JobTitle { get; set; }

    public int? JobTypeId { get; set; }

    public DateTimeOffset? DateAvailable { get; set; }

    public DateTimeOffset? DateClosed { get; set; }

    public string? JobStatus { get; set; }

    public string? ApplicationInstructions { get; set; }

    /// <summary>
    /// This starts as true, so a new job is active unless the flag is cleared; JobStatus is
    /// separate text.
    /// </summary>
    public bool IsActive { get; set; } = true;
}
