namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One payment an applicant made.
/// </summary>
public class ApplicantPaymentListModel
{
    public int Id { get; set; }
}
