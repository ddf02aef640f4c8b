/*
 * Sums up one student's registration in a term: course count, taking and completed registration
 * units, percent attended and exam code. It also carries the student's status, program, campus,
 * start term and advisor names.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermRegistrationSummaryModel
{
    public string? FullName { get; set; }

    public int StudentId { get; set; }

    public string? AcademicsAdvisor { get; set; }

    public string? AdmissionsAdvisor { get; set; }

    public string? CampusName { get; set; }

    public string? CareerServicesAdvisor { get; set; }

    public decimal? CompletedRegistrationUnits { get; set; }

    public int CourseCount { get; set; }

    public string? FinancialAidAdvisor { get; set; }

    public string? InternationalAdvisor { get; set; }

    /// <summary>
    /// This value is nullable, unlike CourseCount, which defaults to 0, so an absent value stays
    /// distinct from zero.
    /// </summary>
    public decimal? PercentAttended { get; set; }

    public string? ProgramName { get; set; }

    public string? StartTermCode { get; set; }

    public string? StartTermName { get; set; }

    public string? StatusName { get; set; }

    public string? StudentAccountAdvisor { get; set; }

    public string? StudentIdentifier { get; set; }

    public decimal? TakingRegistrationUnits { get; set; }

    public string? ExamCode { get; set; }
}
