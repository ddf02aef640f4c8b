/*
 * Joins one student's class registration in a term with that student's profile. The class side
 * holds course, section, dates, grades and credit hours. The student side holds status, campus,
 * catalog, program, start term and the six advisor names. Class dates are always set, while date
 * added, grades and credit hours may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermRegistrationStudentDetailModel
{
    public DateTime ClassEndDate { get; set; }

    public DateTime ClassStartDate { get; set; }

    public string? FullName { get; set; }

    /// <summary>
    /// NumericGrade and LetterGrade are separate and both nullable; neither is derived from the
    /// other here.
    /// </summary>
    public decimal? NumericGrade { get; set; }

    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? CourseCode { get; set; }

    public string? SectionCode { get; set; }

    public string? CourseName { get; set; }

    public string? TermCode { get; set; }

    public string? TermName { get; set; }

    public DateTime? DateAdded { get; set; }

    public string? FacultyName { get; set; }

    public decimal? CreditHours { get; set; }

    public string? ClassStatusName { get; set; }

    public string? LetterGrade { get; set; }

    public string? StartTermName { get; set; }

    public string? StartTermCode { get; set; }

    public string? StudentStatusName { get; set; }

    public string? CampusName { get; set; }

    public string? CatalogName { get; set; }

    public string? ProgramName { get; set; }

    public string? AcademicsAdvisor { get; set; }

    public string? AdmissionsAdvisor { get; set; }

    public string? CareerServicesAdvisor { get; set; }

    public string? FinancialAidAdvisor { get; set; }

    public string? InternationalAdvisor { get; set; }

    public string? StudentAccountAdvisor { get; set; }
}
