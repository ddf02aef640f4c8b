/*
 * Holds an announcement as a list row. DateObsolete is nullable, so it may be absent, while
 * DateEffective always has a value.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One announcement as listed.
/// </summary>
public class AnnouncementListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public DateTimeOffset DateEffective { get; set; }

    public DateTimeOffset? DateObsolete { get; set; }
}
