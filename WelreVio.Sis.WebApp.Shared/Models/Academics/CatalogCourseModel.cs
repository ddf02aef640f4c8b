/*
 * Course within a catalog, holding both its own Id and a CourseId, plus optional credit and clock
 * hours.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class CatalogCourseModel
{
    public int Id { get; set; }

    public int CourseId { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public decimal? CreditHours { get; set; }

    public decimal? ClockHours { get; set; }
}
