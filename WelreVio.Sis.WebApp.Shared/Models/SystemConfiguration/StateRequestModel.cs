namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// A batch of states to add or update.
/// </summary>
public class StateRequestModel
{
    public List<StateModel> Data { get; set; } = new();
}
