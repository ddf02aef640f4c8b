/*
 * Plain data shape for a room row, holding only settable properties and no behavior.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// One room of a building.
/// </summary>
public class BuildingRoomModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? RoomNumber { get; set; }

    public string? RoomTypeName { get; set; }

    /// <summary>
    /// Nullable, so a room may carry no floor.
    /// </summary>
    public int? FloorNumber { get; set; }

    public bool IsActive { get; set; }
}
