using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// An exam a graduate is scheduled for or has taken.
/// </summary>
public class GraduateExamListModel
{
    public int Id { get; set; }

    public int GraduateId { get; set; }

    public int ExamId { get; set; }

    public string? ExamName { get; set; }

    [Required]
    public DateTimeOffset? DateScheduled { get; set; }

    [Required]
    public DateTimeOffset? DateTaken { get; set; }

    public decimal? TotalScore { get; set; }

    public bool Passed { get; set; }
}
