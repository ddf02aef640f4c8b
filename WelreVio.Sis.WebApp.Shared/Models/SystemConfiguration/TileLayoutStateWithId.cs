namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// A saved tile layout read for the ids of its tiles and their order.
/// </summary>
public class TileLayoutStateWithId
{
    public TileLayoutItemStateWithId[] ItemStates { get; set; } = [];
}
