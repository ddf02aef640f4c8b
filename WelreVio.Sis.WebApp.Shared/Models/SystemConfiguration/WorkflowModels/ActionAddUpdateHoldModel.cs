namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// An action that applies or releases a hold.
/// </summary>
public class ActionAddUpdateHoldModel : ActionModel
{
    public int HoldReasonId { get; set; }

    public bool IsRelease { get; set; }

    public string? Comment { get; set; }

    public string? ReleaseComment { get; set; }
}
