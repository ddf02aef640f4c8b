/*
 * Holds a calendar item for editing, with start and end times, an all-day flag and a no-classes
 * flag. It carries no validation attributes.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One calendar item as edited.
/// </summary>
public class CalendarItemModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public bool IsAllDay { get; set; }

    public bool NoClasses { get; set; }
}
