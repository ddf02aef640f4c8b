namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// A building or room feature; AppliesTo is "B", "R" or "A" (both).
/// </summary>
public class FeatureModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? AppliesTo { get; set; }

    public bool RequiresCount { get; set; }
}
