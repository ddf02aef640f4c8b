/*
 * Shows a workflow's details with its triggers and actions, and lets the user delete an action or
 * open and close a preview. FetchData loads the workflow, its triggers and its actions through the
 * workflow service as three awaited calls in sequence. A successful delete calls it again so the
 * lists reflect the removal. Boolean visibility flags drive the panes, and OpenTrigger can be
 * invoked from JavaScript to show the trigger pane.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows
{
    public partial class ActionDetails
    {
        [Inject] private IJSRuntime JSRuntime { get; set; } = default!;


        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;

        [Inject] private IMenuService _menuService { get; set; } = null!;

        [Inject] private IWorkflowsService _workflowService { get; set; } = null!;

        [CascadingParameter] public NotificationComponent notifier { get; set; }

        [Inject] private NavigationManager _navigationManager { get; set; } = null!;

        [Parameter] public int workflowId { get; set; }

        public WorkflowModel _workflowModel { get; set; } = null!;

        public bool IsTriggerVisible { get; set; }

        public bool IsActionAddVisible { get; set; }
        public bool IsActionVisible { get; set; }

        public bool _showPreviewWorkflow { get; set; }

        public List<TriggerModel> _triggerModels { get; set; } = new List<TriggerModel>();
        public List<ActionModel> _actionModels { get; set; } = new List<ActionModel>();

        public async Task FetchData()
        {
            _workflowModel = await _workflowService.GetAsync(workflowId);

            //Trigger Details
            _triggerModels = await _workflowService.GetWorkflowTriggersAsync(workflowId);

            //Actions
            _actionModels = await _workflowService.GetActionsAsync(workflowId);
        }

        //Helper Functions
        public string GetTriggerType(ActionModel action)
        {
            // Maps the action's numeric ActionType to a display label: 1 gives "Integration", 2
            // gives "Send Email", and any other value gives "Not Found". These labels are not
            // passed through the localizer.
            switch (action.ActionType)
            {
                case 1:
                    return "Integration";
                case 2:
                    return "Send Email";
                default:
                    return "Not Found";

            }
        }

        public async Task HandleDeleteAction(int id)
        {
            var httpResponse = await _workflowService.DeleteAction(id);

            // On success the user is notified and all three lists are reloaded. On failure the
            // response body is read as text and shown alongside the localized error title.
            if (httpResponse.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["Action Deleted"]);
                await FetchData();
            }
            else
            {
                var content = await httpResponse.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["Failed to Delete the Action"], content);
            }

            // Re-renders after either outcome so the notification and any reloaded data appear.
            StateHasChanged();
        }

        public void HandleOpenPreview()
        {
            _showPreviewWorkflow = true;
        }

        public void HandleClosingPreview()
        {
            _showPreviewWorkflow = false;
        }

        /// <summary>
        /// The attribute lets JavaScript call this method through a .NET object reference.
        /// StateHasChanged is needed because a call arriving from JavaScript does not re-render the
        /// component on its own.
        /// </summary>
        [JSInvokable]
        public void OpenTrigger()
        {
            IsTriggerVisible = true;
            StateHasChanged();
        }
    }
}
