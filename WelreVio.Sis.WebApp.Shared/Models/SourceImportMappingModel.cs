namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// One mapping of a source import: a script tag and its constant value or its details.
/// </summary>
public class SourceImportMappingModel
{
    public int Id { get; set; }

    public int SourceImportId { get; set; }

    public SourceImportDetailType SourceType { get; set; }

    public string? ScriptTag { get; set; }

    public string? Value { get; set; }

    /// <summary>Set on a saved mapping the user removed; it is deleted when the import is saved.</summary>
    public bool IsDelete { get; set; }

    public List<SourceImportMappingDetailModel> MappingDetails { get; set; } = new();
}
