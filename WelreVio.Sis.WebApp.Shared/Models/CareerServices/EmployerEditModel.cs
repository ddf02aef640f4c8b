/*
 * Holds an employer's address and contact details, with its staff members and open positions. Both
 * lists start empty, and the open positions reuse the job list row type.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// An employer with its staff and open positions.
/// </summary>
public class EmployerEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Address { get; set; }

    public string? Address2 { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? Zip { get; set; }

    public string? WebSiteUrl { get; set; }

    public string? Phone { get; set; }

    public string? EmailAddress { get; set; }

    public List<EmployerStaffModel> StaffMembers { get; set; } = [];

    public List<EmployerJobListModel> OpenPositions { get; set; } = [];
}
