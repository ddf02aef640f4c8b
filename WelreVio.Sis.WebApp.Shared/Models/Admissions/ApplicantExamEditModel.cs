/*
 * Holds an exam's scheduling and scoring data, with the per-module edit rows in ExamModules, which
 * starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// An applicant's entrance exam being scheduled or scored.
/// </summary>
public class ApplicantExamEditModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }

    public string? ApplicantFullName { get; set; }

    public int ExamId { get; set; }

    public string? ExamName { get; set; }

    public int ExamStatusId { get; set; }

    public DateTimeOffset? DateScheduled { get; set; }

    public DateTimeOffset? DateTaken { get; set; }

    public decimal? TotalScore { get; set; }

    /// <summary>
    /// MinimumScore is an int that is always set and defaults to 0, while TotalScore is a nullable
    /// decimal that can stay null.
    /// </summary>
    public int MinimumScore { get; set; }

    public List<ApplicantExamModuleEditModel> ExamModules { get; set; } = [];
}
