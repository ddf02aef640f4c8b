/*
 * Loads one workflow action by its workflow and action IDs, looks up a type name for its action
 * type, and renders that type through DynamicComponent. The rendered editor receives the IDs and a
 * callback. When it submits, the callback sends the update and reports success or failure to the
 * parent.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows
{
    public class UpdateActionDetails : ComponentBase
    {
        [Parameter] public int WorkflowId { get; set; }
        [Parameter] public int ActionId { get; set; }
        [Parameter] public EventCallback<bool> OnActionUpdated { get; set; }

        [Inject] private IActionTypeLocationService _actionLocationService { get; set; } = default!;
        [Inject] private IWorkflowsService _workflowService { get; set; } = default!;

        private ActionModel _entity { get; set; } = new ActionModel();

        private Type? SelectedType { get; set; }
        public Dictionary<string, object> Parameters { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Type.GetType returns null when the name cannot be resolved, so an unknown location
            // leaves the component rendering nothing.
            if (SelectedType is null)
            {
                return;
            }
            builder.OpenComponent<DynamicComponent>(0);
            builder.AddComponentParameter(1, "Type", SelectedType);
            // DynamicComponent passes each dictionary entry to the parameter of the same name on
            // the target type.
            builder.AddComponentParameter(2, "Parameters", Parameters);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await RefreshData();
        }

        public async Task RefreshData()
        {
            _entity = await _workflowService.GetActionByIdAsync(WorkflowId, ActionId);
            string actionLocation = _actionLocationService.GetActionTypeLocation(_entity.ActionType);
            SelectedType = Type.GetType(actionLocation);
            // The dictionary is rebuilt on every refresh so it carries the current WorkflowId and
            // ActionId.
            Parameters = GetParameters();
            StateHasChanged();
        }

        public async Task HandleUpdateActionAsync(ActionModel model)
        {
            // This component's WorkflowId replaces whatever the editor put on the model.
            model.WorkflowId = WorkflowId;
            AddUpdateActionModel addUpdateActionModel = new AddUpdateActionModel()
            {
                Data = model,
            };

            var summary = await _workflowService.UpdateActionAsync(WorkflowId, ActionId, addUpdateActionModel);
            // Only a success status code (200–299) yields true; any other response reports false
            // to the parent.
            var response = summary.IsSuccessStatusCode ? true : false;
            await OnActionUpdated.InvokeAsync(response);
        }

        public Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object>
            {
                {"WorkflowId",WorkflowId},
                {"ActionId",ActionId},
                {"OnActionModelUpdated", EventCallback.Factory.Create<ActionModel>(this, HandleUpdateActionAsync) }
            };
        }
    }

}
