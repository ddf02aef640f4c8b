namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// A kind of room capacity.
/// </summary>
public class CapacityTypeModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public DateTimeOffset? DateObsolete { get; set; }
}
