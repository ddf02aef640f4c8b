namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// A graduate's certification being added or edited.
/// </summary>
public class CertificationEditModel
{
    public int Id { get; set; }

    public int? CertificationSubjectId { get; set; }

    public int? GradeId { get; set; }

    public int StudentId { get; set; }

    public string? Student { get; set; }

    public string? Notes { get; set; }
}
