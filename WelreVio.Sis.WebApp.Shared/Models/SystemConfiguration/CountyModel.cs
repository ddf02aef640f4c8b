/*
 * Holds a county with country and state ids, an optional municipality id, and a Municipalities
 * list of CountyMunicipalityModel links that starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One county of a state.
/// </summary>
public class CountyModel
{
    public int Id { get; set; }

    public int CountryId { get; set; }

    public int StateId { get; set; }

    public int? MunicipalityId { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsDelete { get; set; }

    public List<CountyMunicipalityModel> Municipalities { get; set; } = new();
}
