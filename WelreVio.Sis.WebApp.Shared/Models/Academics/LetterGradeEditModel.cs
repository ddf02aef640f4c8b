/*
 * Describes one letter grade on a grade scale: code, name, grade points, a band from LowScore to
 * HighScore, and flags for inclusion in attempted, earned and GPA figures and for audit, drop and
 * transfer use.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class LetterGradeEditModel
{
    public bool AppliesToTransferCredits { get; set; }

    public string? Code { get; set; }

    public decimal? GradePoints { get; set; }

    public int GradeScaleId { get; set; }

    public decimal? HighScore { get; set; }

    public bool IncludeAttempted { get; set; }

    public bool IncludeEarned { get; set; }

    public bool IncludeInGpa { get; set; }

    public bool IsAuditGrade { get; set; }

    public bool IsDropGrade { get; set; }

    public decimal? LowScore { get; set; }

    public string? Name { get; set; }

    public int ViewModelId { get; set; }

    public int Id { get; set; }
}
