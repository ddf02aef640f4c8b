namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// The hold step of a workflow run: the hold placed or released.
/// </summary>
public class WorkflowExecutionHistoryAddUpdateHold : WorkflowExecutionHistoryModel
{
    public int? HoldId { get; set; }

    public string? StudentName { get; set; }

    public int HoldReasonId { get; set; }

    public string? HoldReasonName { get; set; }

    public string? Comment { get; set; }

    public DateTime? DatePlacedOnHold { get; set; }

    public string? ReleaseComment { get; set; }

    public DateTime? DateReleased { get; set; }
}
