namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One student portal content element as listed.
/// </summary>
public class StudentPortalContentElementListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public DateTime? DateEffective { get; set; }

    public DateTime? DateObsolete { get; set; }
}
