namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// A trigger that fires when a record is created.
/// </summary>
public class TriggerObjectCreationModel : TriggerModel
{
}
