namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// A batch of zipcodes to add or update.
/// </summary>
public class ZipcodeRequestModel
{
    public List<ZipcodeModel> Data { get; set; } = new();
}
