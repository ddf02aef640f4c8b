namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// An action to add or update.
/// </summary>
public class AddUpdateActionModel
{
    public ActionModel? Data { get; set; }
}
