namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// A batch of countries to add or update.
/// </summary>
public class CountryRequestModel
{
    public List<CountryModel> Data { get; set; } = new();
}
