namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// A room with its vacancies and features (JSON arrays); Match is the percentage of a person's
/// preferences it meets.
/// </summary>
public class RoomListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public int? BuildingId { get; set; }

    public string? BuildingName { get; set; }

    public string? RoomNumber { get; set; }

    public string? RoomTypeName { get; set; }

    public int? FloorNumber { get; set; }

    public int VacancyCount { get; set; }

    public int Match { get; set; }

    public string? BuildingFeatures { get; set; }

    public string? RoomFeatures { get; set; }
}
