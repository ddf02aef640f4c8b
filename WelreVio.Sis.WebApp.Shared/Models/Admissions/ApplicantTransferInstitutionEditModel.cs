/*
 * Records a student's attendance at one transfer institution: a graduation flag and date,
 * enrollment and last attended dates, a GPA and a major. All of these except the flag are
 * optional.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// An applicant's transfer institution being added or edited.
/// </summary>
public class ApplicantTransferInstitutionEditModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }

    public int TransferInstitutionId { get; set; }

    public bool Graduated { get; set; }

    public DateTime? GradDate { get; set; }

    public DateTime? DateEnrolled { get; set; }

    public DateTime? LastDateAttended { get; set; }

    public decimal? Gpa { get; set; }

    public string? Major { get; set; }
}
