namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// An action that sends an email from an email definition.
/// </summary>
public class ActionSendEmailModel : ActionModel
{
    public int EmailDefinitionId { get; set; }

    public string? EmailBody { get; set; }
}
