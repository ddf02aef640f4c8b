namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// One column of an uploaded file mapped to an entity property.
/// </summary>
public class PropertyMapModel
{
    public string? EntityType { get; set; }

    public string? ImportPropertyName { get; set; }

    public string? TargetPropertyName { get; set; }

    public int? ExtendedPropertyId { get; set; }
}
