namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// One row of the employers grid.
/// </summary>
public class EmployerListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? WebSiteUrl { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? Zip { get; set; }
}
