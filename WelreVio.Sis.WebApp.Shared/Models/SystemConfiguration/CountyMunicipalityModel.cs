namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// A link between a county and a municipality of one state.
/// </summary>
public class CountyMunicipalityModel
{
    public int Id { get; set; }

    public int StateId { get; set; }

    public int CountyId { get; set; }

    public int MunicipalityId { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsDelete { get; set; }
}
