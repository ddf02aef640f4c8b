/*
 * A named, activatable Sevis configuration with a school code, optional US and foreign address
 * types, and value mappings in a list that starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;

public class SevisConfigurationModel
{
    public int? ForeignAddressTypeId { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }

    public int? USAddressTypeId { get; set; }

    public string? SchoolCode { get; set; }

    public List<SevisConfigurationValueMappingModel> SevisConfigurationValueMappings { get; set; } = new();
}
