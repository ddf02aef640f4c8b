/*
 * Renders a hand-built Telerik form for configuring a workflow action that adds an interaction,
 * and passes the filled ActionAddInteractionModel to the parent through a callback. On
 * initialization RefreshData loads interaction definitions, advisors, departments, statuses and
 * staff from injected services. When ActionId is nonzero, it also loads the stored action into
 * _entity and derives the owner type and the due-date switch from that action. User events then
 * reshape the shared state: the type buttons narrow the definition list, the owner radio swaps
 * between staff and advisor pickers and clears the other id, the advisement area narrows the
 * advisors, and the due-date switch shows or hides the day count. On valid submit, ActionId
 * decides which callback receives _entity.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Models;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.Communications;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows
{
    /// <summary>
    /// Editing component for one workflow's add-interaction action; an ActionId of 0 means a new
    /// action, and any other value means an existing action fetched from the workflow service.
    /// </summary>
    public class ActionAddInteractionDetails : ComponentBase
    {
        #region Service Injections

        [Inject]
        private IAdvisorsService _advisorService { get; set; }

        [Inject]
        private ICommunicationsConstantLists _lists { get; set; }

        [Inject]
        private IUsersService _userService { get; set; }

        [Inject]
        IRolesService _rolesService { get; set; }

        [Inject]
        IInteractionStudentsService _interactionService { get; set; }

        [Inject]
        private IInteractionDefinitionsService _interactionDefinitionService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        #endregion  
        /// <summary>
        /// Read only when ActionId is nonzero, together with ActionId, to fetch the stored action
        /// in RefreshData.
        /// </summary>
        [Parameter]
        public int WorkflowId { get; set; }

        /// <summary>
        /// Zero selects the create path throughout: nothing is fetched, the button reads Save and
        /// submit raises OnActionModelCreated; any other value loads, labels Update and raises
        /// OnActionModelUpdated.
        /// </summary>
        [Parameter]
        public int ActionId { get; set; }

        /// <summary>
        /// The model bound to the form. RefreshData may replace it with the fetched action, which
        /// is why BuildRenderTree passes the current reference as Model on every render rather than
        /// once.
        /// </summary>
        public ActionAddInteractionModel _entity { get; set; } = new ActionAddInteractionModel();

        /// <summary>
        /// Raised by HandleSubmitAction with _entity itself, so the parent receives the same
        /// instance the form has been editing.
        /// </summary>
        [Parameter]
        public EventCallback<ActionModel> OnActionModelCreated { get; set; }

        [Parameter]
        public EventCallback<ActionModel> OnActionModelUpdated { get; set; }
        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it stays null until the first render
        /// has completed.
        /// </summary>
        private TelerikForm _formref { get; set; }

        [Inject]
        private WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService.IWorkflowsService _workflowService { get; set; }

        /// <summary>
        /// Full definition list from the service, kept intact so that each type filter starts from
        /// every definition rather than from the previous filter's result.
        /// </summary>
        private List<InteractionDefinitionListModel> _interactionDefinitions { get; set; } = new();

        /// <summary>
        /// What the definition combo box shows; starts as the same list as _interactionDefinitions
        /// and is replaced, not modified, by FilterByInteractionType.
        /// </summary>
        private List<InteractionDefinitionListModel> _filteredInteractionDefinitions { get; set; } = new();

        private List<SelectOptionModel> _departments { get; set; } = new();

        private List<SelectOptionModel> _statuses { get; set; } = new();

        /// <summary>
        /// Radio options whose Code values, "Advisor" and "Person", are the exact strings that
        /// _ownerType is compared against in the render and event methods.
        /// </summary>
        private List<SelectOptionModel> _personOrAdvisor { get; set; } = new();

        private List<UserListModel> _staffList { get; set; } = new();

        private List<AdvisorListModel> _advisors { get; set; } = new();

        /// <summary>
        /// Advisors shown in the advisor combo box; a separate list from _advisors so that
        /// narrowing by advisement area never removes entries from the master list.
        /// </summary>
        private List<AdvisorListModel> _filteredAdvisors { get; set; } = new();

        /// <summary>
        /// Only its AdvisementArea is bound, as the filter key for advisors, and it is never copied
        /// into _entity. It starts as an empty model so the binding has an object to read before
        /// anything is chosen.
        /// </summary>
        private AdvisorListModel _selectedAdvisor { get; set; } = new();

        /// <summary>
        /// Decides which picker RenderStaffOrAdvisementArea and RenderAdvisor draw; "Person" is
        /// kept when a loaded action has both or neither of AdvisorId and StaffPersonId.
        /// </summary>
        private string _ownerType { get; set; } = "Person";

        /// <summary>
        /// Gates the DueDateCount form item in RenderFormItems; it is set from the loaded action
        /// and flipped by the switch.
        /// </summary>
        public bool IsDueDateDefined { get; set; } = false;

        #region Rendering

        /// <summary>
        /// Wraps the form in a scrolling div and delegates the validation, item and button regions
        /// to the fragment methods below; sequence numbers restart inside each fragment because
        /// every fragment is a separate render frame list.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "overflow-y: scroll; scroll-behavior: auto;");
            builder.OpenComponent<TelerikForm>(2);
            builder.AddAttribute(3, "Columns", 4);
            builder.AddAttribute(4, "Model", (object)_entity);
            builder.AddAttribute(5, "ColumnSpacing", "20px");
            // TelerikForm raises this only after its own validation passes, and HandleSubmitAction
            // validates once more before raising a callback.
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmitAction));
            builder.AddAttribute(7, "FormValidation", (RenderFragment)RenderFormValidation);
            builder.AddAttribute(8, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddAttribute(9, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.AddComponentReferenceCapture(10, reference => _formref = (TelerikForm)reference);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(1);
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays items on the four-column grid set in BuildRenderTree: ColSpan 4 fills a row and
        /// ColSpan 2 fills half, so the paired items below share rows.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "ColSpan", 4);
            builder.AddAttribute(2, "Template", (RenderFragment)RenderInteractionTypes);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(3);
            builder.AddAttribute(4, "ColSpan", 2);
            builder.AddAttribute(5, "Field", "InteractionDefinitionId");
            builder.AddAttribute(6, "Template", (RenderFragment)RenderInteractionDefinition);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(7);
            builder.AddAttribute(8, "ColSpan", 2);
            builder.AddAttribute(9, "Field", "InteractionStatusId");
            builder.AddAttribute(10, "Template", (RenderFragment)RenderStatus);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(11);
            builder.AddAttribute(12, "ColSpan", 4);
            builder.AddAttribute(13, "Template", (RenderFragment)RenderOwnerType);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(14);
            builder.AddAttribute(15, "ColSpan", 2);
            builder.AddAttribute(16, "Template", (RenderFragment)RenderStaffOrAdvisementArea);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(17);
            builder.AddAttribute(18, "ColSpan", 2);
            builder.AddAttribute(19, "Template", (RenderFragment)RenderAdvisor);
            builder.CloseComponent();

            // Subject has no Template, so the form generates its editor from the Field name;
            // HandleInteractionDefinitionChanged fills it with the chosen definition's name, and
            // the user may overwrite it.
            builder.OpenComponent<FormItem>(20);
            builder.AddAttribute(21, "ColSpan", 2);
            builder.AddAttribute(22, "Field", "Subject");
            builder.AddAttribute(23, "LabelText", $"{_loc["SUBJECT"]}*");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(24);
            builder.AddAttribute(25, "ColSpan", 2);
            builder.AddAttribute(26, "Field", "Department");
            builder.AddAttribute(27, "Template", (RenderFragment)RenderDepartment);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(28);
            builder.AddAttribute(29, "ColSpan", 4);
            builder.AddAttribute(30, "Field", "InteractionDetail");
            // RenderTextArea receives both a setter and a getter expression so that the same
            // helper can bind either text field and still let validation messages attach to the
            // right model property.
            builder.AddAttribute(31, "Template", (RenderFragment)(template => RenderTextArea(template, "interactionDetail", "INTERACTION_DETAIL",
                _entity.InteractionDetail, value => _entity.InteractionDetail = value, () => _entity.InteractionDetail)));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(32);
            builder.AddAttribute(33, "ColSpan", 4);
            builder.AddAttribute(34, "Field", "FollowupNotes");
            builder.AddAttribute(35, "Template", (RenderFragment)(template => RenderTextArea(template, "followupNotes", "FOLLOW_UP_NOTES",
                _entity.FollowupNotes, value => _entity.FollowupNotes = value, () => _entity.FollowupNotes)));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(36);
            builder.AddAttribute(37, "ColSpan", 2);
            builder.AddAttribute(38, "Field", _loc["DEFINE_DUE_DATE"].Value);
            builder.AddAttribute(39, "Template", (RenderFragment)RenderDueDateSwitch);
            builder.CloseComponent();

            // The day-count item exists only while the switch is on; turning the switch off also
            // clears DueDateCount in HandleDueDateChanged, so no hidden value is submitted.
            if (IsDueDateDefined)
            {
                builder.OpenComponent<FormItem>(40);
                builder.AddAttribute(41, "ColSpan", 2);
                builder.AddAttribute(42, "Field", "DueDateCount");
                builder.AddAttribute(43, "Template", (RenderFragment)RenderDueDateCount);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Single-selection button group of interaction types; clicking one filters the definition
        /// list rather than storing a type on _entity.
        /// </summary>
        private void RenderInteractionTypes(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "interaction-types-group");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "k-label k-form-label pt-3");
            builder.AddContent(4, _loc["INTERACTION_TYPE"].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikButtonGroup>(5);
            builder.AddAttribute(6, "SelectionMode", ButtonGroupSelectionMode.Single);
            builder.AddAttribute(7, "Class", "pt-2");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(buttons =>
            {
                // The numbers 1 to 5 are compared with InteractionTypeId in
                // FilterByInteractionType, so each must match the type id carried by the
                // definitions.
                RenderInteractionTypeButton(buttons, 1, "MEETING", "far fa-handshake");
                RenderInteractionTypeButton(buttons, 2, "PHONE_CALL", "far fa-phone-volume");
                RenderInteractionTypeButton(buttons, 3, "EMAIL", "far fa-envelope");
                RenderInteractionTypeButton(buttons, 4, "TEXT_MESSAGE", "far fa-comments");
                RenderInteractionTypeButton(buttons, 5, "WEB_MESSAGE", "far fa-browser");
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderInteractionTypeButton(RenderTreeBuilder builder, int interactionTypeId, string titleKey, string iconClass)
        {
            builder.OpenComponent<ButtonGroupToggleButton>(0);
            // The lambda captures this call's interactionTypeId, so each button filters by its own
            // id even though all five share this method.
            builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => FilterByInteractionType(interactionTypeId)));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(3, "i");
                content.AddAttribute(4, "title", _loc[titleKey].Value);
                content.AddAttribute(5, "class", iconClass);
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void RenderInteractionDefinition(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "k-label k-form-label");
            builder.AddAttribute(2, "for", "interactionDefinitionId");
            builder.AddContent(3, $"{_loc["INTERACTION_DEFINITION"]}*");
            builder.CloseElement();
            // Bound to the filtered list, so after a type button is clicked only definitions of
            // that type can be picked.
            builder.OpenComponent<TelerikComboBox<InteractionDefinitionListModel, int>>(4);
            builder.AddAttribute(5, "Data", _filteredInteractionDefinitions);
            builder.AddAttribute(6, "Id", "interactionDefinitionId");
            builder.AddAttribute(7, "TextField", "Name");
            builder.AddAttribute(8, "ValueField", "Id");
            builder.AddAttribute(9, "ValueExpression", (Expression<Func<int>>)(() => _entity.InteractionDefinitionId));
            builder.AddAttribute(10, "Value", _entity.InteractionDefinitionId);
            // Routed to a handler instead of a plain setter, because choosing a definition also
            // prefills Subject.
            builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleInteractionDefinitionChanged));
            builder.CloseComponent();
        }

        private void RenderStatus(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "k-label k-form-label");
            builder.AddAttribute(2, "for", "statuses");
            builder.AddContent(3, $"{_loc["STATUS"]}*");
            builder.CloseElement();
            builder.OpenComponent<TelerikComboBox<SelectOptionModel, int>>(4);
            builder.AddAttribute(5, "Data", _statuses);
            builder.AddAttribute(6, "Id", "statuses");
            builder.AddAttribute(7, "Enabled", true);
            builder.AddAttribute(8, "TextField", "Name");
            builder.AddAttribute(9, "ValueField", "Id");
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "Value", _entity.InteractionStatusId);
            // Plain setter: status selection has no side effects on other fields.
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.InteractionStatusId = value));
            builder.AddAttribute(13, "ValueExpression", (Expression<Func<int>>)(() => _entity.InteractionStatusId));
            builder.CloseComponent();
        }

        private void RenderOwnerType(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddContent(1, _loc["OWNER_TYPE"].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(2);
            builder.AddAttribute(3, "Layout", RadioGroupLayout.Horizontal);
            builder.AddAttribute(4, "Data", _personOrAdvisor);
            builder.AddAttribute(5, "TextField", "Name");
            builder.AddAttribute(6, "ValueField", "Code");
            // Both ValueChanged and OnChange are wired: ValueChanged stores the code, and
            // HandleOwnerTypeChange then reads _ownerType as it stands to clear the other owner
            // id.
            builder.AddAttribute(7, "OnChange", EventCallback.Factory.Create<object>(this, HandleOwnerTypeChange));
            builder.AddAttribute(8, "Value", _ownerType);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _ownerType = value));
            builder.AddAttribute(10, "ValueExpression", (Expression<Func<string>>)(() => _ownerType));
            builder.CloseComponent();
        }

        private void RenderStaffOrAdvisementArea(RenderTreeBuilder builder)
        {
            // Person owners pick a staff member whose PersonId becomes StaffPersonId; the early
            // return keeps the advisement-area markup out of this branch.
            if (_ownerType == "Person")
            {
                builder.OpenElement(0, "label");
                builder.AddAttribute(1, "class", "k-label k-form-label");
                builder.AddAttribute(2, "for", "staffid");
                builder.AddContent(3, $"{_loc["STAFF"]}*");
                builder.CloseElement();
                builder.OpenComponent<TelerikComboBox<UserListModel, int?>>(4);
                builder.AddAttribute(5, "Data", _staffList);
                builder.AddAttribute(6, "Id", "staffid");
                builder.AddAttribute(7, "DebounceDelay", 200);
                builder.AddAttribute(8, "TextField", "Name");
                builder.AddAttribute(9, "ValueField", "PersonId");
                builder.AddAttribute(10, "Filterable", true);
                builder.AddAttribute(11, "Value", _entity.StaffPersonId);
                builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _entity.StaffPersonId = value));
                builder.AddAttribute(13, "ValueExpression", (Expression<Func<int?>>)(() => _entity.StaffPersonId));
                builder.CloseComponent();
                return;
            }

            // Sequence numbers continue from 14 instead of restarting at 0, so the two branches
            // never share numbers and a switch of owner type makes the diff replace the content
            // instead of patching one combo into the other.
            builder.OpenElement(14, "label");
            builder.AddAttribute(15, "for", "advisementarea");
            builder.AddAttribute(16, "class", "k-label k-form-label");
            builder.AddContent(17, _loc["ADVISEMENT_AREA"].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(18);
            builder.AddAttribute(19, "Data", _departments);
            builder.AddAttribute(20, "Id", "advisementarea");
            builder.AddAttribute(21, "DebounceDelay", 200);
            builder.AddAttribute(22, "TextField", "Name");
            builder.AddAttribute(23, "ValueField", "Code");
            builder.AddAttribute(24, "OnChange", EventCallback.Factory.Create<object>(this, HandleAdvisementAreaChange));
            builder.AddAttribute(25, "Filterable", true);
            // Bound to _selectedAdvisor, not _entity, because the area only narrows the advisor
            // list and is not part of the saved action.
            builder.AddAttribute(26, "Value", _selectedAdvisor.AdvisementArea);
            builder.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedAdvisor.AdvisementArea = value));
            builder.AddAttribute(28, "ValueExpression", (Expression<Func<string>>)(() => _selectedAdvisor.AdvisementArea));
            builder.CloseComponent();
        }

        private void RenderAdvisor(RenderTreeBuilder builder)
        {
            // Draws nothing for Person owners, leaving the paired grid cell empty beside the staff
            // picker.
            if (_ownerType == "Advisor")
            {
                builder.OpenElement(0, "label");
                builder.AddAttribute(1, "for", "advisorId");
                builder.AddAttribute(2, "class", "k-label k-form-label");
                builder.AddContent(3, _loc["ADVISOR"].Value);
                builder.CloseElement();
                builder.OpenComponent<TelerikComboBox<AdvisorListModel, int?>>(4);
                // Offers only advisors left by HandleAdvisementAreaChange, or every advisor before
                // any area has been chosen.
                builder.AddAttribute(5, "Data", _filteredAdvisors);
                builder.AddAttribute(6, "Id", "advisorId");
                builder.AddAttribute(7, "DebounceDelay", 200);
                builder.AddAttribute(8, "TextField", "Name");
                builder.AddAttribute(9, "ValueField", "Id");
                builder.AddAttribute(10, "Filterable", true);
                builder.AddAttribute(11, "Value", _entity.AdvisorId);
                builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _entity.AdvisorId = value));
                builder.AddAttribute(13, "ValueExpression", (Expression<Func<int?>>)(() => _entity.AdvisorId));
                builder.CloseComponent();
            }
        }

        private void RenderDepartment(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "k-label k-form-label");
            builder.AddAttribute(2, "for", "department");
            builder.AddContent(3, _loc["DEPARTMENT"].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(4);
            builder.AddAttribute(5, "Data", _departments);
            builder.AddAttribute(6, "Id", "department");
            builder.AddAttribute(7, "Enabled", true);
            builder.AddAttribute(8, "TextField", "Name");
            builder.AddAttribute(9, "ValueField", "Code");
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "Value", _entity.Department);
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.Department = value));
            builder.AddAttribute(13, "ValueExpression", (Expression<Func<string>>)(() => _entity.Department));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared label-plus-textarea builder; vertical-only resizing keeps the area inside its
        /// four-column span.
        /// </summary>
        private void RenderTextArea(RenderTreeBuilder builder, string id, string labelKey, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", id);
            builder.AddAttribute(2, "class", "k-label k-form-label");
            builder.AddContent(3, _loc[labelKey].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikTextArea>(4);
            builder.AddAttribute(5, "Id", id);
            builder.AddAttribute(6, "ResizeMode", (TextAreaResizeMode?)TextAreaResizeMode.Vertical);
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(9, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        private void RenderDueDateSwitch(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", "dueDateCheckBox");
            builder.AddContent(2, _loc["WOULD_YOU_LIKE_TO_DEFINE_A_DUE_DATE_FOR_THIS_INTERACTION"].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikSwitch<bool>>(3);
            // OnChange runs HandleDueDateChanged alongside the ValueChanged setter so that
            // switching off also discards the entered day count.
            builder.AddAttribute(4, "OnChange", EventCallback.Factory.Create<object>(this, HandleDueDateChanged));
            builder.AddAttribute(5, "Id", "dueDateCheckBox");
            builder.AddAttribute(6, "Value", IsDueDateDefined);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => IsDueDateDefined = value));
            builder.AddAttribute(8, "ValueExpression", (Expression<Func<bool>>)(() => IsDueDateDefined));
            builder.CloseComponent();
        }

        private void RenderDueDateCount(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", "dueDateCount");
            // The count is a number of days relative to the interaction's creation, held as
            // nullable so that null can mean no due date.
            builder.AddContent(2, _loc["HOW_MANY_DAYS_AFTER_THE_INTERACTION_IS_CREATED_WOULD_YOU_LIKE_THE_DUE_DATE_TO_BE"].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikNumericTextBox<int?>>(3);
            builder.AddAttribute(4, "Id", "dueDateCount");
            builder.AddAttribute(5, "Value", _entity.DueDateCount);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _entity.DueDateCount = value));
            builder.AddAttribute(7, "ValueExpression", (Expression<Func<int?>>)(() => _entity.DueDateCount));
            builder.CloseComponent();
        }

        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddAttribute(1, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(2, "ThemeColor", "primary");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
                content.AddContent(4, ActionId == 0 ? _loc["Save"].Value : _loc["Update"].Value)));
            builder.CloseComponent();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// All data loading happens here once, so parameter changes after the first render do not
        /// reload the action or the lists.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshData();
            base.OnInitialized();
        }

        private async Task RefreshData()
        {
            // Both lists start as the same reference; later filters build new lists, so the master
            // list is never changed.
            _interactionDefinitions = await _interactionDefinitionService.GetListAsync();
            _filteredInteractionDefinitions = _interactionDefinitions;

            _statuses = _statuses.OrderBy(x => x.Name).ToList();
            _advisors = await _advisorService.GetListAsync(false, null);
            _departments = _lists.GetInteractionDepartments();
            _statuses = _lists.GetInteractionStatuses();
            _personOrAdvisor = new()
            {
                new SelectOptionModel { Code = "Advisor", Name = _loc["ADVISOR"] },
                new SelectOptionModel { Code = "Person", Name = _loc["PERSON"] }
            };
            // Only an existing action is fetched; the cast yields null if the stored action is of
            // another model type, and then the blank _entity is kept.
            if (ActionId != 0)
            {
                var action = await _workflowService.GetActionByIdAsync(WorkflowId, ActionId) as ActionAddInteractionModel;
                if (action is not null)
                {
                    _entity = action;
                    // Example: AdvisorId 7 with StaffPersonId null gives "Advisor"; StaffPersonId
                    // 12 with AdvisorId null gives "Person"; both set or both null leave the
                    // default "Person".
                    if (_entity.AdvisorId is not null && _entity.StaffPersonId is null)
                    {
                        _ownerType = "Advisor";
                    }
                    else if (_entity.AdvisorId is null && _entity.StaffPersonId is not null)
                    {
                        _ownerType = "Person";
                    }

                    if (_entity.AdvisorId is not null)
                    {
                        // Restores the advisor's advisement area into the area combo; if the id is
                        // not in the advisor list an empty model is used, leaving the area blank.
                        _selectedAdvisor = _advisors.FirstOrDefault(x => x.Id == _entity.AdvisorId) ?? new AdvisorListModel();
                    }

                    // Derived from the stored data, so an action saved with a day count reopens
                    // with the switch on and the count field visible.
                    IsDueDateDefined = _entity.DueDateCount is not null;
                }
            }

            // Runs after the possible load so the current StaffPersonId is passed to the user
            // service.
            _staffList = await _userService.GetListAsync(true, _entity.StaffPersonId);
            // Copies into a new list so that the advisor combo box and the master list are
            // distinct objects; all advisors are offered until an area is chosen.
            _filteredAdvisors = _advisors.ToArray().ToList();

            // Forces a render with the loaded data, because the first render happens before this
            // asynchronous loading completes.
            StateHasChanged();
        }

        private async Task HandleSubmitAction()
        {
            // Returns only when a captured form reports invalid; if _formref is still null, the
            // null-conditional yields null, which is not equal to false, so submission continues.
            if (_formref?.EditContext.Validate() == false) return;
            if (ActionId == 0)
            {
                await OnActionModelCreated.InvokeAsync(_entity);
            }
            else
            {
                await OnActionModelUpdated.InvokeAsync(_entity);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Keeps at most one owner id set: choosing Person clears AdvisorId, and choosing Advisor
        /// clears StaffPersonId, so a switch back and forth does not leave both filled.
        /// </summary>
        private void HandleOwnerTypeChange()
        {
            if (_ownerType == "Person")
            {
                _entity.AdvisorId = null;
            }
            else
            {
                _entity.StaffPersonId = null;
            }
        }
        /// <summary>
        /// Public and parameterless; the switch's OnChange calls it after IsDueDateDefined has been
        /// set, and it re-renders so the count field appears or disappears.
        /// </summary>
        public void HandleDueDateChanged()
        {
            // Switching off nulls the count, which is also how RefreshData later tells that no due
            // date was defined.
            if (!IsDueDateDefined)
                _entity.DueDateCount = null;

            StateHasChanged();
        }
    

        /// <summary>
        /// Example: clicking the email button passes 3 and keeps only definitions whose
        /// InteractionTypeId is 3, taken from the full list rather than the current filtered one.
        /// </summary>
        private void FilterByInteractionType(int value)
        {
            _filteredInteractionDefinitions = _interactionDefinitions.Where(x => x.InteractionTypeId == value).ToList();
            // Resets the chosen definition, since the previous choice may not belong to the newly
            // selected type.
            _entity.InteractionDefinitionId = 0;
            StateHasChanged();
        }
        /// <summary>
        /// Stores the id first, then looks the definition up in the filtered list to copy its Name
        /// into Subject.
        /// </summary>
        private void HandleInteractionDefinitionChanged(int value)
        {
            _entity.InteractionDefinitionId = value;
            // A value not present in the list, such as 0 after clearing, finds nothing and leaves
            // Subject unchanged.
            var selected = _filteredInteractionDefinitions.FirstOrDefault(w => w.Id == value);
            if (selected is not null)
            {
                _entity.Subject = selected.Name;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Runs on the area combo's OnChange, after its ValueChanged has stored the code in
        /// _selectedAdvisor.
        /// </summary>
        private void HandleAdvisementAreaChange()
        {
            // Keeps advisors whose AdvisementArea equals the chosen code exactly; a null area
            // keeps only advisors whose area is also null. The current AdvisorId is not cleared
            // even when that advisor is filtered out.
            _filteredAdvisors = _advisors.Where(x => x.AdvisementArea == _selectedAdvisor.AdvisementArea).ToList();
            _filteredAdvisors = _filteredAdvisors.ToArray().ToList();
        }

        #endregion
    }
}
