/*
 * Catalog record with an optional catalog year, whose name is carried alongside its id, and
 * optional start and end dates.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class CatalogModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public string? Description { get; set; }

    public int? CatalogYearId { get; set; }

    public string? CatalogYearName { get; set; }

    public DateTime? StartDate { get; set; }

    public DateTime? EndDate { get; set; }

    public int? SponsorId { get; set; }
}
