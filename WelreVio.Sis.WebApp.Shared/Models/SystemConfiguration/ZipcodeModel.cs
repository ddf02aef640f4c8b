/*
 * A zipcode tied to country, state, county and municipality ids, with optional coordinates, a
 * delete flag, and county and municipality pairs in a list that starts empty rather than null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One zipcode with the places it covers.
/// </summary>
public class ZipcodeModel
{
    public int Id { get; set; }

    public int CountryId { get; set; }

    public int StateId { get; set; }

    public int CountyId { get; set; }

    public int MunicipalityId { get; set; }

    public string? Code { get; set; }

    public decimal? Latitude { get; set; }

    public decimal? Longitude { get; set; }

    public bool IsDelete { get; set; }

    public List<CountyMunicipalityModel> CountiesMunicipalities { get; set; } = new();
}
