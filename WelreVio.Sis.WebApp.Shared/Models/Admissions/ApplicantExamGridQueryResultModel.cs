/*
 * Flattens an applicant's exam into display strings: exam, exam type and status names, plus the
 * applicant's program, start term and advisor. Ids are kept only for the exam row and the student.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One row of the entrance exams grid: an applicant's exam.
/// </summary>
public class ApplicantExamGridQueryResultModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }

    public string? ApplicantFullName { get; set; }

    public string? ExamName { get; set; }

    public string? ExamTypeName { get; set; }

    public string? ExamStatusName { get; set; }

    public DateTimeOffset? DateScheduled { get; set; }

    public DateTimeOffset? DateTaken { get; set; }

    public decimal? TotalScore { get; set; }

    public string? ProgramName { get; set; }

    public string? StartTermName { get; set; }

    public string? AdvisorName { get; set; }
}
