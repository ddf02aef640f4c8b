using System.Text.Json.Serialization;

namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// One when/then row of a "multiple" mapping; rows nest through ParentId.
/// </summary>
public class SourceImportMappingDetailModel
{
    public int Id { get; set; }

    public int? ParentId { get; set; }

    public int SourceImportId { get; set; }

    public int SourceImportMappingId { get; set; }

    public string? Field { get; set; }

    public string? WhenValue { get; set; }

    public string? DataTypeWhen { get; set; }

    public string? ThenValue { get; set; }

    public string? DataTypeThen { get; set; }

    /// <summary>Set on a saved row the user removed; it is deleted when the import is saved.</summary>
    public bool IsDelete { get; set; }

    /// <summary>
    /// Rebuilt from ParentId when the import is loaded; the flat MappingDetails list is what is
    /// saved.
    /// </summary>
    [JsonIgnore]
    public List<SourceImportMappingDetailModel> Children { get; set; } = new();
}
