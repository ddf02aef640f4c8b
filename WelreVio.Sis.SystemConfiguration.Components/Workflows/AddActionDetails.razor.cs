/*
 * Handles adding an action to a workflow from a Blazor component. Picking an action type resolves
 * a component type from a location string and builds a parameter set whose callback points back at
 * CreateAction. When that callback fires, CreateAction saves the action through the workflow
 * service, stores the returned id and raises OnActionCreated. The selection, resolved type and
 * parameters are shared state kept between these steps.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using Microsoft.AspNetCore.Components;
using WelreVio.Web.Shared.Framework;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows
{
    public partial class AddActionDetails
    {
        [Parameter] public int WorkflowId { get; set; }
        [Parameter] public EventCallback<ActionModel> OnActionCreated { get; set; }


        [Inject]
        private IActionTypeLocationService _actionLocationService { get; set; }
        [Inject]
        private IWorkflowsService _workflowService { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }


        public int? _selectedActionType { get; set; }
        public int CurrentWizardStep { get; set; } = 0;
        public Dictionary<string, object> Parameters { get; set; } = new Dictionary<string, object>();
        private Type SelectedType { get; set; }


        public async Task CreateAction(ActionModel action)
        {
            // The posted action takes the component's workflow id, whatever the caller set.
            action.WorkflowId = WorkflowId;
            var actionTypeModel = new AddUpdateActionModel
            {
                Data = action
            };
            var response = await _workflowService.AddAction(WorkflowId, actionTypeModel);
            // On failure the error is shown with the response body, and OnActionCreated is not
            // raised; without a cascaded notifier nothing is shown.
            if (!response.IsSuccessStatusCode)
            {
                notifier?.ShowError(_loc["SAVE_FAILED"], await response.Content.ReadAsStringAsync());
                return;
            }
            string responseData = response.Content.ReadAsStringAsync().Result;

            // The body is read as the new id in plain text, so "42" gives Id 42; non-numeric text
            // makes int.Parse throw FormatException.
            action.Id = int.Parse(responseData);

          await OnActionCreated.InvokeAsync(action);
        }

        public void HandleActionSelected(int actionType)
        {
            // Choosing the selected type again clears it: with 3 selected, 3 gives null and 5
            // gives 5. Clearing leaves SelectedType and Parameters as they were.
            _selectedActionType = actionType == _selectedActionType ? null : actionType;

            if (_selectedActionType.HasValue)
            {
                string type = _actionLocationService.GetActionTypeLocation(_selectedActionType!.Value);
                // Type.GetType returns null when the name cannot be resolved.
                this.SelectedType = Type.GetType(type);
                this.Parameters = GetParameters();
            }


            StateHasChanged();
        }

        public Dictionary<string, object> GetParameters()
        {
            // The keys are used as parameter names, and the callback is created with this
            // component as its receiver.
            return new Dictionary<string, object>()
            {
                {nameof(WorkflowId), WorkflowId },
                {"OnActionModelCreated", EventCallback.Factory.Create<ActionModel>(this, CreateAction)},
            };
        }
    }
}
