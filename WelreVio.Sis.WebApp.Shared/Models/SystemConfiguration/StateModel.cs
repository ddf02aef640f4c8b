namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One state of a country.
/// </summary>
public class StateModel
{
    public int Id { get; set; }

    public int CountryId { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsDelete { get; set; }
}
