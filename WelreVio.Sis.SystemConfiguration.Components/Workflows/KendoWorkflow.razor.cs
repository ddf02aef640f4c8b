/*
 * Code-behind for a workflow editor whose diagram is drawn by JavaScript, with .NET and the script
 * calling each other. After the first render it loads the workflow, its triggers and its actions,
 * gives every action a fixed-width description, and adds a synthetic "Trigger" node. It then hands
 * the list and a DotNetObjectReference to the script's createWidget. The script calls back through
 * the JSInvokable methods to open dialogs, save or delete actions, change the start action, reload
 * data and report its size. Dialog results come back through HandleActionCreated and
 * HandleActionUpdated, which push changes into the diagram.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using WelreVio.Web.Shared.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Communications;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows
{
    public partial class KendoWorkflow
    {
        [Inject] IHoldReasonsService _holdReasonService { get; set; }
        [Inject] private IInteractionDefinitionsService _interactionDefinitionService { get; set; }
        [Inject] private IDocumentDefinitionsService _documentDefinitionService { get; set; }
        [Inject] private IEmailDefinitionsService _emailDefinitionService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IWorkflowsService _workflowService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Parameter] public string WidgetId { get; set; } = "WorkflowDivId";

        private bool showActionOptions { get; set; } = true;

        /// <summary>
        /// Connection id the script passes to AddAction; it is kept until HandleActionCreated
        /// passes it to createAction, so AddAction must come first.
        /// </summary>
        public string connectionId { get; set; } = string.Empty;
        /// <summary>
        /// Both lists are replaced by every StartData call; _actionModels then also holds the
        /// synthetic trigger node.
        /// </summary>
        public List<TriggerModel> _triggerModels { get; set; } = new List<TriggerModel>();
        public List<ActionModel> _actionModels { get; set; } = new List<ActionModel>();

        /// <summary>
        /// Object handle the script uses to call back into this instance; if the parent supplies
        /// none, one is created on first render, and Dispose disposes it either way.
        /// </summary>
        [Parameter]
        public Microsoft.JSInterop.DotNetObjectReference<KendoWorkflow> CurrRazorComponent { get; set; }

        [Parameter] public int WorkflowId { get; set; }

        /// <summary>
        /// CSS sizes such as "600px", written by SetDivSize.
        /// </summary>
        public string heightDiv { get; set; } = string.Empty;
        public string widthDiv { get; set; } = string.Empty;

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// The flags are set by the script callbacks; IsAddActionVisible and IsUpdateActionVisible
        /// are cleared again by the handlers for the dialog results.
        /// </summary>
        public bool IsTriggerVisible { get; set; } = false;
        public bool IsAddActionVisible { get; set; } = false;
        public bool IsUpdateActionVisible { get; set; } = false;
        public int ActionId { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Only on the first render, because myWrapperRef is filled in after rendering and the
            // script needs that element to draw into.
            if (firstRender)
            {
                if (CurrRazorComponent == null)
                {
                    CurrRazorComponent = Microsoft.JSInterop.DotNetObjectReference.Create(this);
                }
                await StartData();
                await JSRuntime.InvokeVoidAsync("createWidget", "createDiagram", myWrapperRef, "diagram", CurrRazorComponent, _actionModels);
            }
        }

        /// <summary>
        /// Kept after loading so HandleUpdateActionStart can change and resend it; it is null until
        /// StartData has run.
        /// </summary>
        public WorkflowModel _workflowModel { get; set; }

        public async Task StartData()
        {
            _workflowModel = await _workflowService.GetAsync(WorkflowId);
            _triggerModels = await _workflowService.GetWorkflowTriggersAsync(WorkflowId);
            _actionModels = await _workflowService.GetActionsAsync(WorkflowId);
            // Pseudo-action with Id 0 and ActionType 0 whose next link is the workflow's start
            // action, so the diagram can show the triggers as the entry node pointing to the first
            // real action.
            ActionModel triggerModel = new ActionModel()
            {
                Id = 0,
                ActionNextId = _workflowModel.ActionStartId,
                ActionType = 0,
                Name = "Trigger",
            };
            triggerModel.Description = BuildTriggerDescription(_triggerModels);

            // Each description may need a service lookup, so they are built one action at a time.
            foreach (var action in _actionModels)
            {
                action.Description = await BuildActionDescription(action);
            }
            // The trigger node is added after the loop, so BuildActionDescription never runs on
            // it.
            _actionModels.Add(triggerModel);
        }

        public string BuildTriggerDescription(List<TriggerModel> _triggerModels)
        {
            string description = string.Empty;
            int count = 1;
            foreach (var trigger in _triggerModels)
            {
                // Each trigger becomes one numbered segment; for example, "1- Enrollment" is 13
                // characters and gets 23 spaces, bringing it to 36.
                string triggerLine = $"{count++}- {trigger.Name}";

                int size = triggerLine.Count();
                // Lines over 40 characters are cut to 36 plus " ...", which is 40 in total. Lines
                // of 37 to 40 characters keep their length because the padding loop then runs zero
                // times.
                if (triggerLine.Count() > 40)
                {
                    triggerLine = triggerLine.Substring(0, (36)) + " ...";
                }
                else
                {
                    for (int i = 0; i < (36 - size); i++)
                    {
                        triggerLine = triggerLine + " ";
                    }
                }
                description = description + triggerLine;
            }

            // The joined segments are fitted to 120 characters; for example, three 36-character
            // lines (108) get 12 spaces, while four (144) are cut.
            return ResizeDescription(description);
        }
        public async Task<string> BuildActionDescription(ActionModel action)
        {
            string description = string.Empty;

            // Only the first matching subtype sets the text; an action of any other type keeps the
            // empty string and ends up as 120 spaces.
            if (action is ActionNotificationModel actionNotification)
            {
                description = $"Send '{actionNotification.Message}' " + (actionNotification.SenderId.HasValue ? "With Sender" : "Without a Sender");
            }
            else if (action is ActionSendEmailModel actionSendEmail)
            {
                // If no email definition is found, the null-conditional access puts empty text
                // into both quotes rather than showing a deleted-definition message.
                var email = await _emailDefinitionService.GetAsync(actionSendEmail.EmailDefinitionId);
                description = $"Send email '{email?.Name}' with sub line '{email?.SubjectLine}'";
            }
            else if (action is ActionAddDocumentModel actionAddDocument)
            {
                var document = await _documentDefinitionService.GetAsync(actionAddDocument.DocumentDefinitionId);
                if (document == null)
                {
                    description = "The Document Definition has been Deleted. Update this action.";
                }
                else
                {
                    description = $"Create Document '{document.Name}'";
                }
            }
            else if (action is ActionAddInteractionModel actionAddInteraction)
            {
                var interaction = await _interactionDefinitionService.GetAsync(actionAddInteraction.InteractionDefinitionId);
                if (interaction == null)
                {
                    description = "The Interaction Definition has been Deleted. Update this action.";
                }
                else
                {
                    description = $"Create Interaction '{interaction.Name}'";
                }
            }
            else if (action is ActionUpdateStudentModel actionUpdateStudent)
            {
                description = $"Update student {actionUpdateStudent.AttributeNameDisplay} to {actionUpdateStudent.AttributeFkValueName ?? actionUpdateStudent.AttributeValue}";
            }
            else if (action is ActionAddUpdateHoldModel actionAddUpdateHold)
            {
                // A missing hold reason takes priority over the IsRelease choice between the apply
                // and release wording.
                var holdReason = await _holdReasonService.GetAsync(actionAddUpdateHold.HoldReasonId);
                if (holdReason == null)
                    description = "The Hold Reason has been Deleted. Update this action.";
                else if (actionAddUpdateHold.IsRelease == false)
                    description = $"Apply \"{holdReason.Name}\" hold";
                else
                    description = $"Release \"{holdReason.Name}\" hold";
            }

            return ResizeDescription(description);
        }
        public string ResizeDescription(string description)
        {
            // The result is always exactly 120 characters: for example, 50 characters get 70
            // spaces, 120 are left as they are, and 130 become the first 116 plus " ...".
            int size = description.Count();
            if (size > 120)
            {
                description = description.Substring(0, (116)) + " ...";
            }
            else
            {
                for (int i = size; i < 120; i++)
                {
                    description = description + " ";
                }

            }
            return description;
        }

        /// <summary>
        /// The JSInvokable names are the names the script uses; some differ from the C# method
        /// names.
        /// </summary>
        [JSInvokable("OpenTrigger")]
        public void OpenTrigger()
        {
            IsTriggerVisible = true;
            StateHasChanged();
        }

        [JSInvokable("StateChanged")]
        public void StateChanged()
        {
            StateHasChanged();
        }

        [JSInvokable("AddAction")]
        public void HandleViewAddAction(string connectionId)
        {
            this.connectionId = connectionId;
            IsAddActionVisible = true;
            StateHasChanged();
        }

        [JSInvokable("HandleUpdateActions")]
        public async Task<string> HandleUpdateActions(List<ActionModel> actions)
        {
            var batchActions = new BatchAddUpdateActionModel()
            {
                Data = actions
            };
            var response = await _workflowService.UpdateBatchAction(WorkflowId, batchActions);

            // The response body text is returned to the script as it is, so the script can read
            // the server's reply.
            return response.Content.ReadAsStringAsync().Result;
        }

        [JSInvokable("HandleViewUpdateActionPage")]
        public void HandleViewUpdateAction(int id)
        {
            IsUpdateActionVisible = true;
            ActionId = id;
            StateHasChanged();
        }

        [JSInvokable("HandleUpdateActionStart")]
        public async Task<string> HandleUpdateActionStart(int? id)
        {
            // Changes the cached model and then sends the whole model; a null id clears the start
            // action.
            _workflowModel.ActionStartId = id;

            var response = await _workflowService.UpdateWorkflowAsync(_workflowModel);
            return response.Content.ReadAsStringAsync().Result;
        }

        [JSInvokable("GetActions")]
        public async Task<List<ActionModel>> GetActions()
        {
            // Reloads everything, including a newly built trigger node, so the script gets the
            // same shape of list that createWidget received.
            await StartData();
            return _actionModels;
        }

        [JSInvokable("HandleDeleteAction")]
        public async Task<bool> HandleDeleteAction(int id)
        {
            // Only the HTTP success flag goes back to the script; the script decides whether to
            // remove the node.
            var response = await _workflowService.DeleteAction(id);
            return response.IsSuccessStatusCode;
        }

        [JSInvokable("SetDivSize")]
        public void SetDivSize(int height, int width)
        {
            // A height of 600 from the script becomes "600px", ready to use as a CSS value.
            heightDiv = height.ToString() + "px";
            widthDiv = width.ToString() + "px";
            this.StateHasChanged();
        }

        public async Task HandleActionCreated(ActionModel action)
        {
            IsAddActionVisible = false;
            // The new action is placed on the connection chosen in AddAction and drawn at the
            // current zoom level.
            await JSRuntime.InvokeVoidAsync("createAction", myWrapperRef, "diagram", action, connectionId, zoomLevel);
            StateHasChanged();
        }

        public async Task HandleActionUpdated(bool isUpdated)
        {
            IsUpdateActionVisible = false;
            StateHasChanged();
            // The dialog is closed before the result is checked, so a failure still closes it and
            // shows the error through the cascaded notifier.
            if (!isUpdated)
            {
                notifier.ShowError("Failed to update action");
                return;
            }

            await StartData();
            // On success the data is reloaded and the whole diagram is rebuilt with createWidget,
            // rather than only the changed node being patched.
            await JSRuntime.InvokeVoidAsync("createWidget", "createDiagram", myWrapperRef, "diagram", CurrRazorComponent, _actionModels);
            StateHasChanged();
        }

        public double zoomLevel { get; set; } = 1;

        public void Dispose()
        {
            // The script call is started but not awaited, and the callback handle is released
            // straight after.
            JSRuntime.InvokeVoidAsync("destroyWidgets", myWrapperRef);
            if (CurrRazorComponent != null)
            {
                CurrRazorComponent.Dispose();
            }
            Console.WriteLine("Diagram Destroyed");
        }

        public bool isZoomInEnabled { get; set; } = true;
        public bool isZoomOutEnabled { get; set; } = true;

        private async Task Zoom(int direction)
        {
            // Each step is 0.1; any direction other than 1 or -1 leaves the level unchanged but
            // still re-sends it to the script.
            if (direction == 1)
            {
                zoomLevel += 0.1;
            }
            else if (direction == -1)
            {
                zoomLevel -= 0.1;
            }
            // The flags only report whether the limits are reached, and Zoom itself changes the
            // level regardless of them. Starting from 1, two zoom-in steps reach about 1.2 and
            // turn zoom-in off.
            isZoomInEnabled = (zoomLevel >= 1.2 ? false : true);
            isZoomOutEnabled = (zoomLevel <= 0.5 ? false : true);

            await JSRuntime.InvokeVoidAsync("setZoom", myWrapperRef, "diagram", zoomLevel);
            StateHasChanged();
        }

        ElementReference myWrapperRef;
    }
}
