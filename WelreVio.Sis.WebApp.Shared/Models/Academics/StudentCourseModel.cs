/*
 * Describes one course on a student's record: its term, section, grade, hours, status and change
 * history, plus registration override flags. The section links are nullable ids, so a row can
 * exist without them while CourseId stays set.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentCourseModel
{
    public int StudentId { get; set; }

    public int? TermCourseSectionId { get; set; }

    public string? CourseCode { get; set; }

    public string? SectionCode { get; set; }

    public int StudentCourseOriginTypeId { get; set; }

    public bool IsRequired { get; set; }

    public string? CampusName { get; set; }

    public bool CanRetake { get; set; }

    public decimal ClockHours { get; set; }

    public string? ClockOrCredit { get; set; }

    /// <summary>
    /// ChangeLogs starts as an empty list, so readers can loop over it without a null check unless
    /// something assigns null.
    /// </summary>
    public List<StudentCourseChangeLogModel> ChangeLogs { get; set; } = new List<StudentCourseChangeLogModel>();

    public string? Comment { get; set; }

    public int CourseId { get; set; }

    public string? CourseName { get; set; }

    public decimal CreditHours { get; set; }

    public DateTimeOffset DateAdded { get; set; }

    public int? GradeScaleId { get; set; }

    public int Id { get; set; }

    public DateTime? LastDateAttended { get; set; }

    public string? LetterGrade { get; set; }

    public decimal? NumericGrade { get; set; }

    public string? PrimaryFaculty { get; set; }

    public int? RegisteredTermId { get; set; }

    public DateTime? StartDate { get; set; }

    public string? Status { get; set; }

    /// <summary>
    /// StatusDate and StatusDateOnly are separate properties, and nothing here derives one from the
    /// other, so a writer must set whichever one the reader uses.
    /// </summary>
    public DateTimeOffset? StatusDate { get; set; }

    public DateOnly? StatusDateOnly { get; set; }

    public string? StatusName { get; set; }

    public int? StudentTermCourseSectionId { get; set; }

    public string? TermCode { get; set; }

    public string? TermName { get; set; }

    public decimal ContinuingEdUnits { get; set; }

    public bool IsAudit { get; set; }

    public int? LetterGradeId { get; set; }

    /// <summary>
    /// The minimum and maximum hour and unit bounds are non-nullable decimals, so an unset bound
    /// reads as 0 rather than as missing.
    /// </summary>
    public decimal MaximumClockHours { get; set; }

    public decimal MaximumContinuingEdUnits { get; set; }

    public decimal MaximumCreditHours { get; set; }

    public decimal MinimumClockHours { get; set; }

    public decimal MinimumContinuingEdUnits { get; set; }

    public decimal MinimumCreditHours { get; set; }

    public bool OverrideRegistrationHold { get; set; }

    public bool OverrideRequisteChecks { get; set; }

    /// <summary>
    /// SelectedGradeScale defaults to an empty string, not null, unlike the other text members.
    /// </summary>
    public string SelectedGradeScale { get; set; } = string.Empty;
}
