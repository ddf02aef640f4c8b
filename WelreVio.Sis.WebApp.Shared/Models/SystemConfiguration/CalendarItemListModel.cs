/*
 * Holds a calendar item as a list row. ParentId is nullable, so an item may have no parent, and
 * NoClasses is a per-item flag.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One calendar item as listed.
/// </summary>
public class CalendarItemListModel
{
    public int Id { get; set; }

    public int? ParentId { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public bool NoClasses { get; set; }
}
