using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// A dashboard of the user's own: saved as one user preference named by Key, whose value is this
/// model as JSON; State is the tile layout (its tile ids are report ids) as JSON.
/// </summary>
public class MyDashboardModel
{
    public string Key { get; set; } = string.Empty;

    [Required]
    public string? Name { get; set; }

    public string? State { get; set; }
}
