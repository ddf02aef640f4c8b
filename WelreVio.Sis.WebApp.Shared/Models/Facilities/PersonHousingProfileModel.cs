namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// A person's housing preferences; the feature lists are JSON arrays of ids.
/// </summary>
public class PersonHousingProfileModel
{
    public int Id { get; set; }

    public int PersonId { get; set; }

    public string? HousingStatus { get; set; }

    public string? BuildingFeatures { get; set; }

    public string? RoomFeatures { get; set; }
}
