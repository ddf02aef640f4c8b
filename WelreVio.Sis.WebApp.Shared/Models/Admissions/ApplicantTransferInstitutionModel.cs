namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// An institution an applicant transfers from.
/// </summary>
public class ApplicantTransferInstitutionModel
{
    public int Id { get; set; }

    public int TransferInstitutionId { get; set; }

    public string? Name { get; set; }

    public bool Graduated { get; set; }

    public DateTime? GradDate { get; set; }

    public decimal? Gpa { get; set; }
}
