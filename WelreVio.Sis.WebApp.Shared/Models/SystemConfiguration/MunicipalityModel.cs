/*
 * Mirrors CountyModel from the other side: a municipality with country and state ids, an optional
 * county id, and a Counties list of CountyMunicipalityModel links that starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One municipality.
/// </summary>
public class MunicipalityModel
{
    public int Id { get; set; }

    public int CountryId { get; set; }

    public int StateId { get; set; }

    public int? CountyId { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsDelete { get; set; }

    public List<CountyMunicipalityModel> Counties { get; set; } = new();
}
