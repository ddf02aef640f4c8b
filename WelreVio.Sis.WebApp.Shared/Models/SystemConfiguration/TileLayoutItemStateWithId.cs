namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One tile of a saved tile layout: its id and its place in the layout.
/// </summary>
public class TileLayoutItemStateWithId
{
    public string? Id { get; set; }

    public int Order { get; set; }
}
