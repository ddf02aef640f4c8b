namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// One column of an uploaded file: its name, sample values, and the entity property it maps to.
/// </summary>
public class FileImportPropertyMapModel
{
    public string? ImportPropertyName { get; set; }

    public List<string> SampleValues { get; set; } = new();

    public string? TargetPropertyName { get; set; }

    public string? SuggestedTargetPropertyName { get; set; }

    public int? ExtendedPropertyId { get; set; }
}
