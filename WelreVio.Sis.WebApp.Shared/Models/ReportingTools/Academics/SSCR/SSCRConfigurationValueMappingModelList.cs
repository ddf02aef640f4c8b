/*
 * One value mapping of an SSCR configuration, linked by SSCRConfigurationId, with a name, an
 * optional int Key and a Value.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

public class SSCRConfigurationValueMappingModelList
{
    public int Id { get; set; }

    public int? Key { get; set; }

    public string? Name { get; set; }

    public int SSCRConfigurationId { get; set; }

    public string? Value { get; set; }
}
