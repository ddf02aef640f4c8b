namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// One staff member of an employer.
/// </summary>
public class EmployerStaffModel
{
    public int Id { get; set; }

    public string? FullName { get; set; }
}
