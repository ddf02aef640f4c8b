/*
 * Describes one student on a course section roster, with final and midterm grades, pending-review
 * grade values, audit and review flags, and student and program details.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentRosterModel
{
    public string? CampusName { get; set; }

    public string? Comment { get; set; }

    public int CourseId { get; set; }

    public string? FullName { get; set; }

    public int GradeScaleId { get; set; }

    public string? GradeScaleName { get; set; }

    public bool IsAudit { get; set; }

    /// <summary>
    /// Final, midterm and both pending-review grades each come as a letter string and a nullable
    /// number, so either form can be absent on its own.
    /// </summary>
    public bool IsPendingMidReview { get; set; }

    public bool IsPendingReview { get; set; }

    public DateTime? LastDateAttended { get; set; }

    public string? LetterGrade { get; set; }

    public string? MidTermGradeComments { get; set; }

    public string? MidTermLetterGrade { get; set; }

    public decimal? MidTermNumericGrade { get; set; }

    public decimal? NumericGrade { get; set; }

    public string? PendingReviewLetterGrade { get; set; }

    public string? PendingReviewLetterGradeMid { get; set; }

    public decimal? PendingReviewNumericGrade { get; set; }

    public decimal? PendingReviewNumericGradeMid { get; set; }

    public string? ProfilePicturePath { get; set; }

    public string? ProgramName { get; set; }

    /// <summary>
    /// Status and StatusName are separate strings beside StudentStatusName, and nothing here ties
    /// them together.
    /// </summary>
    public string? Status { get; set; }

    public string? StatusName { get; set; }

    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? StudentStatusName { get; set; }

    public int StudentTermCourseSectionId { get; set; }
}
