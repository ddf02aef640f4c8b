namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A payment being posted for an applicant.
/// </summary>
public class ApplicantPaymentEditModel
{
    public int Id { get; set; }
}
