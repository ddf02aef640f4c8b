namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService
{
    /// <summary>
    /// Gives the component type that edits a workflow action type.
    /// </summary>
    public interface IActionTypeLocationService
    {
        string? GetActionTypeLocation(int actionType);
    }
}
