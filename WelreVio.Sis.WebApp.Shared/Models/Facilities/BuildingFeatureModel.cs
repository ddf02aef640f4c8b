namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// A feature of a building and how many of it there are.
/// </summary>
public class BuildingFeatureModel
{
    public int Id { get; set; }

    public int FeatureId { get; set; }

    public string? FeatureName { get; set; }

    public int Quantity { get; set; }
}
