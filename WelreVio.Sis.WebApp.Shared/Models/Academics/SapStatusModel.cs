/*
 * Holds a status's code, name, active and obsolete state, and an optional SapStatusTypeId link.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class SapStatusModel
{
    public DateTimeOffset? DateObsolete { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public int? SapStatusTypeId { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }
}
