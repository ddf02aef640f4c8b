/*
 * Holds one script log entry with its message, template and person names. DateAdded is nullable,
 * so an entry may carry no date.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One script log entry.
/// </summary>
public class ScriptLogModel
{
    public int Id { get; set; }

    public string? Message { get; set; }

    public int LogId { get; set; }

    public string? TemplateName { get; set; }

    public string? PersonName { get; set; }

    public DateTime? DateAdded { get; set; }
}
