/*
 * A named, activatable SSCR configuration holding an SSNIdentificationTypeId and its value
 * mappings, empty by default.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

public class SSCRConfigurationModel
{
    public int Id { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }

    public int SSNIdentificationTypeId { get; set; }

    public List<SSCRConfigurationValueMappingModelList> SSCRConfigurationValueMappings { get; set; } = new();
}
