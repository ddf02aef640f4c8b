/*
 * One value mapping of a Sevis configuration, linked by SevisConfigurationId, with a name, an
 * optional int Key and a Value.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;

public class SevisConfigurationValueMappingModel
{
    public int Id { get; set; }

    public int? Key { get; set; }

    public string? Name { get; set; }

    public int SevisConfigurationId { get; set; }

    public string? Value { get; set; }
}
