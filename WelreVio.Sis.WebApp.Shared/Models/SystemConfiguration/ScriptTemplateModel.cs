/*
 * Holds one script template with a name, a description and SequenceNumber, an int that defaults to
 * 0.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One script template.
/// </summary>
public class ScriptTemplateModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Description { get; set; }

    public int SequenceNumber { get; set; }
}
