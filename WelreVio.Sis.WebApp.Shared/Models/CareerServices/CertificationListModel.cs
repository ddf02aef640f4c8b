namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// One row of the certifications grid.
/// </summary>
public class CertificationListModel
{
    public int Id { get; set; }

    public string? CertificationSubject { get; set; }

    public string? Student { get; set; }

    public string? ProgramName { get; set; }

    public string? Grade { get; set; }
}
