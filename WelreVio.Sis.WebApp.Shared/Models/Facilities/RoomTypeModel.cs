using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Facilities;

/// <summary>
/// A kind of room and the usage it serves.
/// </summary>
public class RoomTypeModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public DateTimeOffset? DateObsolete { get; set; }

    [Required]
    public string? RoomUsage { get; set; }

    public string? RoomUsageName { get; set; }
}
