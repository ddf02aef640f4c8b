/*
 * Maps a numeric workflow action type to a namespace-qualified name under
 * WelreVio.Sis.SystemConfiguration.Components.Workflows for that action's details view. The
 * mapping is a fixed switch with no API call and no state. Only 2 and 6 through 10 have entries.
 * Any other value, such as 1, 3 or 11, returns null, so callers must handle a missing entry.
 */
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration.WorkflowService
{
    public class ActionTypeLocationService : IActionTypeLocationService
    {
        public string GetActionTypeLocation(int actionType)
        {

            // Each case returns immediately, so no fall-through or ordering between cases matters.
            switch (actionType)
            {
                // email
                case 2:
                    return "WelreVio.Sis.SystemConfiguration.Components.Workflows.ActionSendEmailDetails";
                // notification
                case 6:
                    return "WelreVio.Sis.SystemConfiguration.Components.Workflows.ActionNotificationDetails";
                // add document
                case 7:
                    return "WelreVio.Sis.SystemConfiguration.Components.Workflows.ActionAddDocumentDetails";
                // add interaction
                case 8:
                    return "WelreVio.Sis.SystemConfiguration.Components.Workflows.ActionAddInteractionDetails";
                // update fields
                case 9:
                    return "WelreVio.Sis.SystemConfiguration.Components.Workflows.ActionUpdateStudentDetails";
                // holds
                case 10:
                    return "WelreVio.Sis.SystemConfiguration.Components.Workflows.ActionAddUpdateHoldDetails";
                default:
                    return null;
            }
        }
    }
}
