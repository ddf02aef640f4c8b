namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// A batch of municipalities to add or update.
/// </summary>
public class MunicipalityRequestModel
{
    public List<MunicipalityModel> Data { get; set; } = new();
}
