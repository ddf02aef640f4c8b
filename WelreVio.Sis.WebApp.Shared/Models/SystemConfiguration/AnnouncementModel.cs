/*
 * Holds an announcement for editing: the list fields plus Body and Url. DateTimeOffset keeps the
 * offset with each date, so equal instants compare equal across time zones.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One announcement as edited.
/// </summary>
public class AnnouncementModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? Body { get; set; }

    public string? Url { get; set; }

    public DateTimeOffset DateEffective { get; set; }

    public DateTimeOffset? DateObsolete { get; set; }
}
