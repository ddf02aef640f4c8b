/*
 * Validation requires a name, a code and a room number, a room type id and a capacity type id of
 * at least 1, and a floor number that is set. Capacity and BuildingId carry no check, so 0 passes.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// A room being added or edited.
/// </summary>
public class RoomEditModel
{
    public int Id { get; set; }

    public int RoomId { get; set; }

    public int BuildingId { get; set; }

    [Required]
    public string? Name { get; set; }

    [Required]
    public string? Code { get; set; }

    [Range(1, int.MaxValue)]
    public int RoomTypeId { get; set; }

    [Required]
    public string? RoomNumber { get; set; }

    public int Capacity { get; set; }

    [Range(1, int.MaxValue)]
    public int CapacityTypeId { get; set; }

    [Required]
    public int? FloorNumber { get; set; }
}
