/*
 * Flat row of a grade report: one course section grade for a student with its midterm and final
 * letter and numeric grades, term and overall GPA figures, course, program, shift, grade level and
 * status details, and the student's advisors and primary instructor.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;

public class GradeQueryModel
{
    public string? AcademicsAdvisor { get; set; }

    public string? AdmissionsAdvisor { get; set; }

    public string? CareerServicesAdvisor { get; set; }

    public string? Comment { get; set; }

    public DateTime? CompletionDate { get; set; }

    public string? CourseCode { get; set; }

    public string? CourseName { get; set; }

    public string? CourseSection { get; set; }

    public DateTime? DateTimeGradePosted { get; set; }

    public DateTime? EndDate { get; set; }

    public DateTime? ExpectedCompletionDate { get; set; }

    public string? FinancialAidAdvisor { get; set; }

    public string? FirstName { get; set; }

    public string? FullName { get; set; }

    public string? GradeLevelCode { get; set; }

    public string? GradeLevelName { get; set; }

    public string? InternationalAdvisor { get; set; }

    /// <summary>
    /// IsAudit and IsRetake are plain bools, so an unknown value reads as false.
    /// </summary>
    public bool IsAudit { get; set; }

    public bool IsRetake { get; set; }

    public string? LastName { get; set; }

    public string? LetterGradeCode { get; set; }

    public string? LetterGradeName { get; set; }

    /// <summary>
    /// Midterm fields mirror the final grade fields, DateTimeGradePosted, LetterGrade and
    /// NumericGrade, so one row carries both grades.
    /// </summary>
    public DateTime? MidTermDateTimeGradePosted { get; set; }

    public string? MidTermGradeComments { get; set; }

    public decimal? MidTermNumericGrade { get; set; }

    public string? MidtermLetterGradeCode { get; set; }

    public string? MidtermLetterGradeName { get; set; }

    public decimal? NumericGrade { get; set; }

    public string? PrimaryInstructor { get; set; }

    public string? ProgramCode { get; set; }

    public string? ProgramName { get; set; }

    public string? ShiftCode { get; set; }

    public string? ShiftName { get; set; }

    public DateTime? StartDate { get; set; }

    /// <summary>
    /// StartTerm is text, not a term Id.
    /// </summary>
    public string? StartTerm { get; set; }

    public string? StudentAccountAdvisor { get; set; }

    /// <summary>
    /// StudentId and the two flags are the only non-nullable fields; every other field may be null.
    /// </summary>
    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    /// <summary>
    /// GPA and grade totals are nullable decimals, so a missing figure is null rather than 0.
    /// </summary>
    public decimal? StudentOverallGpa { get; set; }

    public string? StudentStatusCode { get; set; }

    public string? StudentStatusName { get; set; }

    public string? TermCode { get; set; }

    public decimal? TermCumulativeGpa { get; set; }

    public decimal? TermCumulativeGradePoints { get; set; }

    public decimal? TermCumulativeNumericGrade { get; set; }

    public decimal? TermGPA { get; set; }

    public string? TermName { get; set; }

    public decimal? TermNumericGrade { get; set; }
}
