namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// The property map of one uploaded file, as saved.
/// </summary>
public class SavePropertyMapModel
{
    public string? EntityType { get; set; }

    public List<PropertyMapModel> PropertyMaps { get; set; } = new();
}
