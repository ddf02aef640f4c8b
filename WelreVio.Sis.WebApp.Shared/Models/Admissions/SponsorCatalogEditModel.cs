namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A catalog a sponsor uses from a date on.
/// </summary>
public class SponsorCatalogEditModel
{
    public int CatalogId { get; set; }

    public string? CatalogName { get; set; }

    public string? CatalogCode { get; set; }

    public string? CatalogYearName { get; set; }

    public DateTimeOffset DateEffective { get; set; }
}
