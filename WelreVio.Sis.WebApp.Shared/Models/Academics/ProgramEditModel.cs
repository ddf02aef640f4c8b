namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class ProgramEditModel
{
    public int? DefaultFeeScheduleId { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public List<ProgramAdvisorModel> DefaultAdvisors { get; set; } = new();

    public List<int> ProgramCampusIds { get; set; } = new();

    public List<ProgramCampusModel> ProgramCampuses { get; set; } = new();

    public string? Name { get; set; }

    public string? Code { get; set; }

    public int? DegreeId { get; set; }

    public int? SchoolId { get; set; }

    public int? NcesProgramCodeId { get; set; }

    public string? SpecialProgramIndicator { get; set; }

    public string? Description { get; set; }

    public string? ClockOrCredit { get; set; }

    public bool ExternshipRequired { get; set; }

    public decimal? ClockHoursPerYear { get; set; }

    public decimal? CreditHoursPerYear { get; set; }

    public decimal? ExternHoursPerWeek { get; set; }

    public string? GlMapCode { get; set; }

    public decimal? MinimumFullTime { get; set; }

    public decimal? MinimumHalfTime { get; set; }

    public decimal? MinimumThreeQuarterTime { get; set; }

    public decimal? MinimumTime { get; set; }

    public decimal? MonthsInProgram { get; set; }

    public decimal? TotalClockHours { get; set; }

    public decimal? TotalCreditHours { get; set; }

    public decimal? TotalExternHours { get; set; }

    public decimal? WeeksInProgram { get; set; }
}
