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
}
