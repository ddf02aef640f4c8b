namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// The body of an application submit, accept or reject request.
/// </summary>
public class ApplicantStatusChangeRequest
{
    public int StudentId { get; set; }

    public int StatusId { get; set; }

    public int? AcademicAdvisorId { get; set; }

    public int? FinancialAidAdvisorId { get; set; }

    public int StudentStatusId { get; set; }

    public int? GradeLevelId { get; set; }

    public DateTime DateAccepted { get; set; }

    public DateTime DateEnrolled { get; set; }
}
