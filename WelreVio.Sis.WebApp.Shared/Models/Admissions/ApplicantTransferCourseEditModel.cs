/*
 * Links a student to one transfer course of one transfer institution. It adds an optional
 * equivalent course and term, a grade, dates, hours, comments and an accepted flag.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// An applicant's transfer course being added or edited.
/// </summary>
public class ApplicantTransferCourseEditModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }

    public int TransferInstitutionId { get; set; }

    public int TransferCourseId { get; set; }

    public int? CourseId { get; set; }

    public int? TermId { get; set; }

    public int? LetterGradeId { get; set; }

    public DateTime? DateStarted { get; set; }

    public DateTime? DateCompleted { get; set; }

    /// <summary>
    /// The hours are non-nullable, so credit and clock hours default to 0 rather than null.
    /// </summary>
    public decimal TransferCreditHours { get; set; }

    public decimal TransferClockHours { get; set; }

    public string? EquivalentCourseName { get; set; }

    public decimal? NumericGrade { get; set; }

    public string? Comments { get; set; }

    public bool Accepted { get; set; }
}
