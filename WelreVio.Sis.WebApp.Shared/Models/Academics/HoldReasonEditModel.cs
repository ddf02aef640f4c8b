/*
 * Holds an editable hold reason: name, code, active and obsolete state, a portal visibility flag,
 * and hold processes kept as both a string and a list that are independent of each other.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class HoldReasonEditModel
{
    public string? HoldProcesses { get; set; }

    public List<string> HoldProcessesList { get; set; } = new();

    public DateTimeOffset? DateObsolete { get; set; }

    public int Id { get; set; }

    public string? Name { get; set; }

    public bool IsActive { get; set; }

    public bool ShowOnStudentPortal { get; set; }

    public string? Code { get; set; }
}
