namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// A building being added or edited.
/// </summary>
public class BuildingEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public int CampusId { get; set; }

    public int NumberOfFloors { get; set; }

    public string? Address { get; set; }

    public bool IsActive { get; set; }
}
