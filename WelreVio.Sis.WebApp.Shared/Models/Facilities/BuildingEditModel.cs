/*
 * Validation requires a name, a code and an address, and a campus id of 1 or more, so the default
 * 0 fails. NumberOfFloors has no bound.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// A building being added or edited.
/// </summary>
public class BuildingEditModel
{
    public int Id { get; set; }

    [Required]
    public string? Name { get; set; }

    [Required]
    public string? Code { get; set; }

    [Range(1, int.MaxValue)]
    public int CampusId { get; set; }

    public int NumberOfFloors { get; set; }

    [Required]
    public string? Address { get; set; }

    public bool IsActive { get; set; }
}
