namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class ProgramEditModel
{
    public int DefaultFeeScheduleId { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public List<ProgramAdvisorModel> DefaultAdvisors { get; set; } = new();

    public List<int> ProgramCampusIds { get; set; } = new();

    public List<ProgramCampusModel> ProgramCampuses { get; set; } = new();

    public string? Name { get; set; }
}
