namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One script log entry.
/// </summary>
public class ScriptLogModel
{
    public int Id { get; set; }

    public string? Message { get; set; }

    public DateTime? DateAdded { get; set; }
}
