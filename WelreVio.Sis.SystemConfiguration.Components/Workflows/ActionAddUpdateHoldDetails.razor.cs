/*
 * Edits a workflow action that either places a hold or releases one. On initialization it loads
 * the hold reasons and builds the two add/release choices. When ActionId is non-zero, it also
 * fetches the stored action to prefill the form. On submit it validates, blanks the comment
 * belonging to the unselected mode, and hands the entity to the create or update callback
 * depending on whether ActionId is zero.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows
{
    public partial class ActionAddUpdateHoldDetails
    {
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        [Inject] private IHoldReasonsService _holdReasonService { get; set; } = null!;

        [Inject] private IWorkflowsService _workflowService { get; set; } = null!;

        [Parameter] public int WorkflowId { get; set; }

        [Parameter] public int ActionId { get; set; }

        [Parameter] public EventCallback<ActionModel> OnActionModelCreated { get; set; }

        [Parameter] public EventCallback<ActionModel> OnActionModelUpdated { get; set; }

        private TelerikForm _formref { get; set; } = null!;

        public ActionAddUpdateHoldModel _entity { get; set; } = new ActionAddUpdateHoldModel();

        private List<HoldReasonListModel> _holdReasonList { get; set; } = new List<HoldReasonListModel>();

        private bool _showAddNewHoldPane { get; set; } = true;

        private List<HoldOption> _holdOptions { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            _holdReasonList = await _holdReasonService.GetListAsync(true);

            _holdOptions = new List<HoldOption>
            {
                    new HoldOption { Label = _loc["ADD_HOLD"], IsRelease = false },
                    new HoldOption { Label = _loc["RELEASE_HOLD"], IsRelease = true }
            };

            if (ActionId != 0)
            {
                // If the fetched action is not a hold action, the pattern fails and _entity keeps
                // its freshly constructed default, so the form opens empty.
                if (await _workflowService.GetActionByIdAsync(WorkflowId, ActionId) is ActionAddUpdateHoldModel model)
                {
                    _entity = model;
                }
            }
        }
        private async Task HandleSubmitAction()
        {
            // This is null when the form reference is not set, and the check below treats null as
            // passing, so only an explicit false result blocks the callbacks.
            var isValidated = _formref?.EditContext.Validate();

            // This runs after validation, so validation sees both comment fields as entered. The
            // comment not used by the chosen mode is then cleared before the entity is passed on,
            // whether or not validation passed.
            if (_entity.IsRelease)
            {
                _entity.Comment = string.Empty;
            }
            else
            {
                _entity.ReleaseComment = string.Empty;
            }

            if (isValidated != false)
            {
                // A zero ActionId means a new action, the same rule OnInitializedAsync uses to
                // decide whether to load an existing one.
                if (ActionId == 0)
                {
                    await OnActionModelCreated.InvokeAsync(_entity);
                }
                else
                {
                    await OnActionModelUpdated.InvokeAsync(_entity);
                }
            }
        }

        private class HoldOption
        {
            public string Label { get; set; }
            public bool IsRelease { get; set; }
        }
    }
}
