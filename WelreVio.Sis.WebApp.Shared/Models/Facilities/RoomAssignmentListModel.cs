namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// One assignment of a person to a room for a term.
/// </summary>
public class RoomAssignmentListModel
{
    public int Id { get; set; }

    public int PersonId { get; set; }

    public string? TermName { get; set; }

    public string? BuildingName { get; set; }

    public string? RoomName { get; set; }

    public int RoomId { get; set; }

    public string? RoomNumber { get; set; }

    public int? FloorNumber { get; set; }

    public int MealPlanId { get; set; }

    public string? MealPlanName { get; set; }

    public DateTime? MoveInDate { get; set; }

    public DateTime? MoveOutDate { get; set; }
}
