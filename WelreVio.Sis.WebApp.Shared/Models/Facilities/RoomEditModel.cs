namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// A room being added or edited.
/// </summary>
public class RoomEditModel
{
    public int Id { get; set; }

    public int RoomId { get; set; }

    public int BuildingId { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public int RoomTypeId { get; set; }

    public string? RoomNumber { get; set; }

    public int Capacity { get; set; }

    public int CapacityTypeId { get; set; }

    public int? FloorNumber { get; set; }
}
