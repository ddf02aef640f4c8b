/*
 * Carries a program's editable settings: identity and degree links, clock or credit basis, time
 * thresholds, program length and hour totals, default advisors and campus links, with annotations
 * for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class ProgramEditModel
{
    public int? DefaultFeeScheduleId { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public List<ProgramAdvisorModel> DefaultAdvisors { get; set; } = new();

    /// <summary>
    /// ProgramCampusIds and ProgramCampuses are separate lists, and nothing here keeps them in
    /// step.
    /// </summary>
    public List<int> ProgramCampusIds { get; set; } = new();

    public List<ProgramCampusModel> ProgramCampuses { get; set; } = new();

    [Required]
    public string? Name { get; set; }

    [Required]
    public string? Code { get; set; }

    /// <summary>
    /// Required on a nullable int fails only on null, so an id of 0 still passes.
    /// </summary>
    [Required]
    public int? DegreeId { get; set; }

    [Required]
    public int? SchoolId { get; set; }

    [Required]
    public int? NcesProgramCodeId { get; set; }

    public string? SpecialProgramIndicator { get; set; }

    public string? Description { get; set; }

    [Required]
    public string? ClockOrCredit { get; set; }

    public bool ExternshipRequired { get; set; }

    public decimal? ClockHoursPerYear { get; set; }

    public decimal? CreditHoursPerYear { get; set; }

    public decimal? ExternHoursPerWeek { get; set; }

    public string? GlMapCode { get; set; }

    /// <summary>
    /// Required on a nullable decimal fails only on null, so 0 passes, and nothing here orders the
    /// four minimums against each other.
    /// </summary>
    [Required]
    public decimal? MinimumFullTime { get; set; }

    [Required]
    public decimal? MinimumHalfTime { get; set; }

    [Required]
    public decimal? MinimumThreeQuarterTime { get; set; }

    [Required]
    public decimal? MinimumTime { get; set; }

    public decimal? MonthsInProgram { get; set; }

    public decimal? TotalClockHours { get; set; }

    public decimal? TotalCreditHours { get; set; }

    public decimal? TotalExternHours { get; set; }

    public decimal? WeeksInProgram { get; set; }
}
