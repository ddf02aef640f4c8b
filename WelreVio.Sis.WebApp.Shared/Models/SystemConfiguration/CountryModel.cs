/*
 * Holds one country. IsDelete is a per-row flag, and nothing here acts on it.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One country.
/// </summary>
public class CountryModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsDelete { get; set; }
}
