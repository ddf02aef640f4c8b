namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One campus as listed; DisplayName is built by the campus service.
/// </summary>
public class CampusListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? DisplayName { get; set; }

    public bool IsActive { get; set; }

    public int? InstitutionId { get; set; }

    public string? GlMapCode { get; set; }
}
