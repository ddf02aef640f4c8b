namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// One building as the settings list shows it.
/// </summary>
public class BuildingListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }
}
