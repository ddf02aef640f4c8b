namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// The features saved for one room.
/// </summary>
public class RoomFeaturesModel
{
    public List<RoomFeatureModel> RoomFeatures { get; set; } = [];
}
