namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// The features saved for one building.
/// </summary>
public class BuildingFeaturesModel
{
    public List<BuildingFeatureModel> BuildingFeatures { get; set; } = [];
}
