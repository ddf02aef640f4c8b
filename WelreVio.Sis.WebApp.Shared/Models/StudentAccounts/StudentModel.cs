namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

/// <summary>
/// A student as the student accounts API gives it (Students/{id}): name, campus and account balances.
/// </summary>
public class StudentModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public int CampusId { get; set; }

    public decimal AccountBalance { get; set; }

    public decimal AccountEnrollmentBalance { get; set; }
}
