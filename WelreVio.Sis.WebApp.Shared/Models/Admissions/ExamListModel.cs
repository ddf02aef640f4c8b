/*
 * Lists an exam with both the exam area's id and its name, either of which may be null, plus
 * active and graded flags.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One entrance exam.
/// </summary>
public class ExamListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public string? ExamArea { get; set; }

    public int? ExamAreaId { get; set; }

    public bool IsGraded { get; set; }

    public decimal? MinimumPercentage { get; set; }
}
