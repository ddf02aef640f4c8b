namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// A batch of counties to add or update.
/// </summary>
public class CountyRequestModel
{
    public List<CountyModel> Data { get; set; } = new();
}
