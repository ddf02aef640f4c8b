/*
 * Renders an edit form for a workflow notification action: an optional sender, picked by role and
 * then by user, and a message that can take merge-field tokens. OnInitializedAsync loads the role
 * types, the workflow, the attributes of the workflow's entity for the merge-field list and, when
 * ActionId is nonzero, the stored action; BuildRenderTree then binds the Telerik inputs to _entity
 * and the selection fields. Roles are kept in list ids inside the component and converted with
 * TransformRole on submit and RevertRole on load. A valid submit hands _entity to
 * OnActionModelCreated or OnActionModelUpdated, chosen by whether ActionId is zero; no service
 * call saves it here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;


using System.ComponentModel.DataAnnotations;

using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfigurations;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows
{
    public partial class ActionNotificationDetails : ComponentBase
    {

        /// <summary>
        /// Raised from HandleSubmitAction with _entity when ActionId is 0.
        /// </summary>
        [Parameter]
        public EventCallback<ActionModel> OnActionModelCreated { get; set; }
        /// <summary>
        /// Raised from HandleSubmitAction with _entity when ActionId is nonzero.
        /// </summary>
        [Parameter]
        public EventCallback<ActionModel> OnActionModelUpdated { get; set; }

        /// <summary>
        /// 0 means a new action; any other value makes OnInitializedAsync load that action from the
        /// workflow and switches the button text to Update.
        /// </summary>
        [Parameter]
        public int ActionId { get; set; }
        /// <summary>
        /// Used in OnInitializedAsync to load the workflow, whose entity descriptor supplies the
        /// merge fields, and to look up the action.
        /// </summary>
        [Parameter]
        public int WorkflowId { get; set; }


        //the 'TelerikForm' component is the common form wrapper for both Template-driven and model-driven forms
        //the component has an internal EditContext to which the Validator and Validation Summary components are subscribed
        private TelerikForm NotificationTemplateForm { get; set; }

        /// <summary>
        /// The model the form validates and the callbacks receive; OnInitializedAsync replaces it
        /// with the loaded action when editing.
        /// </summary>
        private ActionNotificationModel _entity { get; set; } = new ActionNotificationModel();
        /// <summary>
        /// Loaded in OnInitializedAsync; its NameDisplay sets the merge-field placeholder and its
        /// EntityName prefixes each inserted token.
        /// </summary>
        public WorkflowModel _workflow { get; set; }
        [Inject] private IWorkflowsService _workflowService { get; set; }
        [Inject] private IRolesService _rolesService { get; set; }
        [Inject] private IUsersService _userService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Bound to the sender checkbox; while true the role and user pickers are rendered and
        /// submit requires both to be set.
        /// </summary>
        private bool isSenderDefined { get; set; }
        private bool isAddNewDisabled { get; set; } = true;
        /// <summary>
        /// Role types with their names capitalized; their ids are list ids, which TransformRole
        /// maps to the stored SenderRoleTypeId.
        /// </summary>
        List<GenericTypeModel> _roles { get; set; } = new List<GenericTypeModel>();
        /// <summary>
        /// Never null: lookups fall back to a new GenericTypeModel with Id 0, which submit treats
        /// as no role chosen.
        /// </summary>
        GenericTypeModel _roleSelected { get; set; } = new GenericTypeModel();

        /// <summary>
        /// Users for the selected role, refilled by HandleRoleValueChanged and emptied when the
        /// sender is turned off.
        /// </summary>
        List<AdvisorEditModel> _userAvailables { get; set; } = new List<AdvisorEditModel>();
        AdvisorEditModel _senderUserSelected { get; set; } = new AdvisorEditModel();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers here are fixed per source position, so Blazor's diffing can match
            // elements across renders; changing or reusing them can mix up component state.
            builder.OpenComponent<TelerikForm>(0);
            builder.AddComponentParameter(1, "Model", _entity);
            builder.AddComponentParameter(2, "ColumnSpacing", "20px");
            // Runs only after the DataAnnotationsValidator finds _entity valid.
            builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmitAction));
            builder.AddAttribute(4, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(5);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(6);
                validation.CloseComponent();
            }));
            builder.AddAttribute(7, "FormItems", (RenderFragment)(items =>
            {
                // sender group
                items.OpenComponent<FormGroup>(8);
                items.AddComponentParameter(9, "LabelText", _loc["SENDER"].Value);
                items.AddComponentParameter(10, "Columns", 1);
                items.AddComponentParameter(11, "ColumnSpacing", "20px");
                items.AddAttribute(12, "ChildContent", (RenderFragment)(senderGroup =>
                {
                    senderGroup.OpenComponent<FormItem>(13);
                    senderGroup.AddComponentParameter(14, "Field", _loc["SENDER"].Value);
                    senderGroup.AddAttribute(15, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(16, "label");
                        template.AddAttribute(17, "for", "senderCheckBox");
                        template.AddContent(18, _loc["WOULD_YOU_LIKE_TO_DEFINE_A_SENDER"].Value);
                        template.CloseElement();

                        template.OpenComponent<TelerikCheckBox<bool>>(19);
                        // OnChange runs HandleSenderDefinedChanged, which clears the sender data
                        // when the box ends up unchecked; ValueChanged keeps isSenderDefined in
                        // step with the box.
                        template.AddComponentParameter(20, "OnChange", EventCallback.Factory.Create<object>(this, HandleSenderDefinedChanged));
                        template.AddComponentParameter(21, "Id", "senderCheckBox");
                        template.AddComponentParameter(22, "Value", isSenderDefined);
                        template.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { isSenderDefined = value; }));
                        template.AddComponentParameter(24, "ValueExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => isSenderDefined));
                        template.CloseComponent();
                    }));
                    senderGroup.CloseComponent();

                    // The two sender pickers exist only while the checkbox is set; a render with
                    // it cleared removes them.
                    if (isSenderDefined)
                    {
                        senderGroup.OpenComponent<FormItem>(25);
                        senderGroup.AddAttribute(26, "Template", (RenderFragment)(template =>
                        {
                            template.OpenElement(27, "label");
                            template.AddAttribute(28, "class", "k-label k-form-label");
                            template.AddAttribute(29, "for", "roleSender");
                            template.AddContent(30, _loc["SELECT_ROLE_OF_SENDER"].Value);
                            template.CloseElement();

                            template.OpenComponent<TelerikComboBox<GenericTypeModel, int>>(31);
                            template.AddComponentParameter(32, "Data", _roles);
                            template.AddComponentParameter(33, "Id", "roleSender");
                            template.AddComponentParameter(34, "TextField", "Name");
                            template.AddComponentParameter(35, "ValueField", "Id");
                            // The combo binds to _roleSelected.Id, not to _entity, so the chosen
                            // role reaches _entity only at submit, through TransformRole.
                            template.AddComponentParameter(36, "ValueExpression", (System.Linq.Expressions.Expression<Func<int>>)(() => _roleSelected.Id));
                            template.AddComponentParameter(37, "Value", _roleSelected.Id);
                            // Picking a role replaces _roleSelected and reloads the user list for
                            // it.
                            template.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<int>(this, v => HandleRoleValueChanged(v)));
                            template.CloseComponent();
                        }));
                        senderGroup.CloseComponent();

                        senderGroup.OpenComponent<FormItem>(39);
                        senderGroup.AddAttribute(40, "Template", (RenderFragment)(template =>
                        {
                            template.OpenElement(41, "label");
                            template.AddAttribute(42, "class", "k-label k-form-label");
                            template.AddAttribute(43, "for", "userSender");
                            template.AddContent(44, _loc["SELECT_SENDER"].Value);
                            template.CloseElement();

                            template.OpenComponent<TelerikComboBox<AdvisorEditModel, int?>>(45);
                            template.AddComponentParameter(46, "Data", _userAvailables);
                            template.AddComponentParameter(47, "Id", "senderId");
                            template.AddComponentParameter(48, "Placeholder", "Click here to view options");
                            template.AddComponentParameter(49, "TextField", "Name");
                            // With PersonId as ValueField, _entity.SenderId holds the chosen
                            // user's person id, or null when cleared.
                            template.AddComponentParameter(50, "ValueField", "PersonId");
                            template.AddComponentParameter(51, "Value", _entity.SenderId);
                            template.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { _entity.SenderId = value; }));
                            template.AddComponentParameter(53, "ValueExpression", (System.Linq.Expressions.Expression<Func<int?>>)(() => _entity.SenderId));
                            template.CloseComponent();
                        }));
                        senderGroup.CloseComponent();
                    }
                }));
                items.CloseComponent();

                // message group
                items.OpenComponent<FormGroup>(54);
                items.AddComponentParameter(55, "LabelText", _loc["MESSAGE"].Value);
                items.AddComponentParameter(56, "Columns", 1);
                items.AddComponentParameter(57, "ColumnSpacing", "20px");
                items.AddAttribute(58, "ChildContent", (RenderFragment)(messageGroup =>
                {
                    messageGroup.OpenComponent<FormItem>(59);
                    messageGroup.AddAttribute(60, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(61, "label");
                        template.AddAttribute(62, "class", "k-label k-form-label");
                        template.AddAttribute(63, "for", "mergeFields");
                        template.AddContent(64, _loc["MERGE_FIELDS"].Value);
                        template.CloseElement();

                        template.OpenComponent<TelerikComboBox<WorkflowAttributeDescriptorModel, string>>(65);
                        // The list comes from GetGenericAttributes for the workflow's entity
                        // table, loaded in OnInitializedAsync.
                        template.AddComponentParameter(66, "Data", _workflowAttributesAvailable);
                        template.AddComponentParameter(67, "Id", "mergeFields");
                        template.AddComponentParameter(68, "Width", "300px");
                        // ValueChanged does not store the pick, so _workflowAttributeSelected
                        // keeps its value and a choice only appends a token to the message.
                        template.AddComponentParameter(69, "Value", _workflowAttributeSelected);
                        template.AddComponentParameter(70, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _workflowAttributeSelected));
                        template.AddComponentParameter(71, "TextField", "AttributeNameDisplay");
                        template.AddComponentParameter(72, "ValueField", "AttributeName");
                        template.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<string>(this, name => ExecuteInsertField(name)));
                        // MergeFieldWorkflowToolName is a built string such as "<workflow name>
                        // Merge Fields", used as a localizer key; with no matching resource the
                        // localizer falls back to the key itself.
                        template.AddComponentParameter(74, "Placeholder", _loc[MergeFieldWorkflowToolName].Value);
                        template.AddComponentParameter(75, "Class", "dropdown-margin-left");
                        template.CloseComponent();
                    }));
                    messageGroup.CloseComponent();

                    messageGroup.OpenComponent<FormItem>(76);
                    messageGroup.AddAttribute(77, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(78, "label");
                        template.AddAttribute(79, "class", "k-label k-form-label");
                        template.AddAttribute(80, "for", "messge");
                        template.AddContent(81, _loc["MESSAGE"].Value);
                        template.CloseElement();

                        template.OpenComponent<TelerikTextArea>(82);
                        template.AddComponentParameter(83, "ResizeMode", (TextAreaResizeMode?)TextAreaResizeMode.Both);
                        template.AddComponentParameter(84, "Id", "message");
                        // Bound straight to _entity.Message, which ExecuteInsertField also appends
                        // to, so typed text and inserted tokens share one string.
                        template.AddComponentParameter(85, "Value", _entity.Message);
                        template.AddComponentParameter(86, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _entity.Message = value; }));
                        template.AddComponentParameter(87, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _entity.Message));
                        template.CloseComponent();
                    }));
                    messageGroup.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(88, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(89);
                buttons.AddComponentParameter(90, "ButtonType", ButtonType.Submit);
                buttons.AddComponentParameter(91, "ThemeColor", "primary");
                buttons.AddAttribute(92, "ChildContent", (RenderFragment)(content =>
                {
                    // Shows Save for a new action (ActionId 0) and Update for an existing one.
                    content.AddContent(93, ActionId == 0 ? _loc["Save"].Value : _loc["Update"].Value);
                }));
                buttons.CloseComponent();
            }));
            // Sets NotificationTemplateForm to the rendered TelerikForm instance once the
            // component renders.
            builder.AddComponentReferenceCapture(94, value => NotificationTemplateForm = (TelerikForm)value);
            builder.CloseComponent();
            // Style markup emitted after the form, outside the TelerikForm.
            builder.AddMarkupContent(95, "<style>\n\n    .margin-top {\n        margin-top: 10px;\n    }\n</style>");
        }

        protected override async Task OnInitializedAsync()
        {
            // Roles are loaded first, because the edit branch below looks up the stored role in
            // this list.
            _roles = await _rolesService.GetRoleTypes();
            // Upper-cases only the first letter of each name; for example "advisor" becomes
            // "Advisor".
            _roles = _roles.Select(r => new GenericTypeModel { Id = r.Id, Name = r.Name[0].ToString().ToUpper() + r.Name.Substring(1) }).ToList();


            _workflow = await _workflowService.GetAsync(WorkflowId);

            var entityDescriptors = await _workflowService.GetWorkflowEntityDescriptorModels();
            // First throws if no descriptor has the workflow's WorkflowEntityDescriptorId, so
            // initialization stops before the merge fields and the action load.
            WorkflowEntityDescriptorModel _workflowEntityDescriptorModel = entityDescriptors.First(w => w.Id == _workflow.WorkflowEntityDescriptorId);

            // The descriptor's table name and schema select which attributes become merge fields.
            _workflowAttributesAvailable = await _workflowService.GetGenericAttributes(_workflowEntityDescriptorModel.TableName, _workflowEntityDescriptorModel.TableSchema);
            MergeFieldWorkflowToolName = _workflow.NameDisplay + " Merge Fields";

            if (ActionId != 0)
            {
                // Only an ActionNotificationModel result is taken; any other result leaves the
                // new, empty _entity in place.
                if (await _workflowService.GetActionByIdAsync(WorkflowId, ActionId) is ActionNotificationModel response)
                {
                    _entity = response;

                    // A null SenderRoleTypeId means the stored action has no sender, so the
                    // checkbox stays clear.
                    if (_entity.SenderRoleTypeId !=null)
                    {
                        // The stored role id must be reverted before the lookup, because _roles
                        // holds list ids, not stored ids. If nothing matches, an empty role with
                        // Id 0 is selected.
                        _roleSelected = _roles.FirstOrDefault(r => r.Id == RevertRole(_entity.SenderRoleTypeId)) ?? new GenericTypeModel();
                        isSenderDefined = true;
                        // Loads the users for the restored role, so the stored SenderId can show
                        // in the sender picker.
                        await HandleRoleValueChanged(_roleSelected.Id);
                    }

                }
            }
            // Asks for a render once the loaded data is in place.
            StateHasChanged();
        }



        /// <summary>
        /// Runs after the checkbox changes; when isSenderDefined is false it resets the role, the
        /// user list and both sender ids on _entity, so a later submit carries no sender.
        /// </summary>
        public void HandleSenderDefinedChanged()
        {

            if (!isSenderDefined)
            {
                _roleSelected = new GenericTypeModel();
                _userAvailables = new();
               _senderUserSelected = new ();
                _entity.SenderId = null;
                _entity.SenderRoleTypeId = null;
            }
        }



        private async Task HandleSubmitAction()
        {
            // With a sender defined, both a role (Id not 0) and a user (SenderId neither null nor
            // 0) are required.
            if (isSenderDefined)
            {
                if (_roleSelected.Id != 0 && (_entity.SenderId != 0 && _entity.SenderId != null))
                {
                    // Stores the role in its stored form; for example list id 3 becomes 2, which
                    // RevertRole maps back to 3 on reload.
                    _entity.SenderRoleTypeId = TransformRole(_roleSelected.Id);

                }
                else
                {
                    // An incomplete sender ends the submit quietly: neither callback runs and
                    // nothing in the shown code tells the user.
                    return;
                }
            }
            // ActionId decides which callback receives _entity; the same instance goes to both.
            if (ActionId == 0)  //new
                await OnActionModelCreated.InvokeAsync(_entity);
            else // update
                await OnActionModelUpdated.InvokeAsync(_entity);
        }


        /// <summary>
        /// The role combo box binds to an int. A value with no match in _roles makes _roleSelected
        /// an empty role with Id 0.
        /// </summary>
        private async Task HandleRoleValueChanged(int id)
        {
            // The fallback keeps _roleSelected non-null, and an Id of 0 blocks submit while a
            // sender is defined.
            _roleSelected = _roles.FirstOrDefault(r => r.Id == id) ?? new GenericTypeModel();

            // The user list is replaced as a whole, so users of an earlier role do not remain.
            _userAvailables = await _userService.GetUsersByRoleTypeAsync(_roleSelected.Id,0);
        }


        /// <summary>
        /// Maps a role list id to the id stored in SenderRoleTypeId: 1 to 6, 3 to 2, 2 to 7, 4 to
        /// 4; any other id gives 0.
        /// </summary>
        int TransformRole(int roleConfigId)
        {
            switch (roleConfigId)
            {
                case 1:
                    return 6;
                case 3:
                    return 2;
                case 2:
                    return 7;
                case 4:
                    return 4;
                default:
                    return 0;
            }

        }

        /// <summary>
        /// Inverse of TransformRole: 6→1, 2→3, 7→2, 4→4. Null stays null so "no sender" survives a
        /// reload. Any other stored id gives 0, which matches no role in _roles.
        /// </summary>
        int? RevertRole(int? roleConfigId)
        {
            // Null stays null, so RevertRole(null) matches no role in the lookup.
            if (!roleConfigId.HasValue)
                return null;
            if (roleConfigId.HasValue)
            {
                // For example a stored 7 returns 2, the list id TransformRole turned into 7.
                switch (roleConfigId.Value)
                {
                    case 6:
                        return 1;
                    case 2:
                        return 3;
                    case 7:
                        return 2;
                    case 4:
                        return 4;

                }
            }
            return 0;

        }

        /// <summary>
        /// Filled in OnInitializedAsync; until then the merge-field combo has no options.
        /// </summary>
        List<WorkflowAttributeDescriptorModel> _workflowAttributesAvailable { get; set; } = new List<WorkflowAttributeDescriptorModel>();
        string _workflowAttributeSelected { get; set; } = string.Empty;

        /// <summary>
        /// Built in OnInitializedAsync from the workflow's NameDisplay, then used as the localizer
        /// key for the merge-field placeholder.
        /// </summary>
        private string MergeFieldWorkflowToolName { get; set; } = string.Empty;
              

        /// <summary>
        /// Wraps the field in braces after the entity name and appends it to the message; with
        /// EntityName "Student" and field "FirstName" it adds "{Student.FirstName}". A null Message
        /// yields just the token, since string concatenation treats null as empty.
        /// </summary>
        private void ExecuteInsertField(string fieldName)
        {

            _entity.Message += $"{{{_workflow.EntityName}.{fieldName}}}";
        }


    }



}
