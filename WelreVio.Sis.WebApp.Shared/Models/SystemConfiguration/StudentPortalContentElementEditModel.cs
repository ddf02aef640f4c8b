/*
 * Holds a content element's body with its format and render location, the window from
 * DateEffective to DateObsolete, and an optional section heading and link; SelectedStatuses starts
 * as an empty list rather than null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One student portal content element as edited; StatusList holds SelectedStatuses as JSON.
/// </summary>
public class StudentPortalContentElementEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? Body { get; set; }

    public string? BodyFormat { get; set; }

    public string? RenderLocation { get; set; }

    public bool OpenInNewWindow { get; set; }

    public DateTime? DateEffective { get; set; }

    public DateTime? DateObsolete { get; set; }

    public string? StatusList { get; set; }

    public List<int> SelectedStatuses { get; set; } = new();

    public string? SectionHeading { get; set; }

    public string? Url { get; set; }
}
