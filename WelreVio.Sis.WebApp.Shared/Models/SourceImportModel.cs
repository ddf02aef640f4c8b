namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// A source import: the module and script template it feeds, and its mappings.
/// </summary>
public class SourceImportModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public int? SystemModule { get; set; }

    public int? ScriptTemplateId { get; set; }

    public DateTime DateAdded { get; set; }

    public List<SourceImportMappingModel> Mappings { get; set; } = new();
}
