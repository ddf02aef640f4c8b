/*
 * Lists one exam attempt by its number, with scheduled and taken times as offsets and a total
 * score that may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One entrance exam of an applicant.
/// </summary>
public class ApplicantExamListModel
{
    public int Id { get; set; }

    public string? ExamName { get; set; }

    public int AttemptNumber { get; set; }

    public DateTimeOffset? DateScheduled { get; set; }

    public DateTimeOffset? DateTaken { get; set; }

    public string? ExamStatusName { get; set; }

    public decimal? TotalScore { get; set; }
}
