namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class HoldReasonEditModel
{
    public string? HoldProcesses { get; set; }

    public List<string> HoldProcessesList { get; set; } = new();

    public DateTime? DateObsolete { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }
}
