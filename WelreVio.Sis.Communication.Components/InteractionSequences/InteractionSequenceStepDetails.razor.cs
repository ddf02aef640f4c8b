/*
 * Edits one step of an interaction sequence with a Blazor form built by hand in BuildRenderTree.
 * The form includes a grid that maps each interaction result to next steps and next sequences. On
 * initialization it loads the sequence and the lookup lists. For an existing step it also takes
 * that step from the Steps parameter, along with its next-step rows grouped by result. Field edits
 * write straight into _selectedStep and the row objects through ValueChanged callbacks, and
 * SaveItem sends the step as an update when StepId is positive or as an add otherwise. The parent
 * learns the saved id, or -1 on closing, through StepIdChanged, and gets OnFormClosing after a
 * successful save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Communications;

using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Communication.Components.InteractionSequences
{
    /// <summary>
    /// Has no markup file, so the whole UI comes from BuildRenderTree.
    /// </summary>
    public class InteractionSequenceStepDetails : ComponentBase
    {

        [Parameter]
        public int SequenceId { get; set; }


        [Parameter]
        public bool IsEditable { get; set; }

        /// <summary>
        /// A positive value means an existing step to load and update; zero or negative means a new
        /// step. The component also writes this itself, after a save or on close, and raises
        /// StepIdChanged so a two-way binding in the parent follows.
        /// </summary>
        [Parameter]
        public int StepId { get; set; }

        [Parameter]
        public EventCallback<int> StepIdChanged { get; set; }

        /// <summary>
        /// RefreshData takes the entry whose Id equals StepId from this list and uses it without a
        /// null check, so the list must hold that step whenever StepId is positive.
        /// </summary>
        [Parameter]
        public List<InteractionSequenceStepModel> Steps { get; set; }

        [Parameter]
        public EventCallback<List<InteractionSequenceStepModel>> StepsChanged { get; set; }


        /// <summary>
        /// Raised only after a save answered OK or Created, and after StepIdChanged has carried the
        /// returned id.
        /// </summary>
        [Parameter]
        public EventCallback OnFormClosing { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Combined with IsEditable throughout: inputs are enabled only when this is false and
        /// IsEditable is true.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [Inject]
        private IJSRuntime _jsRuntime { get; set; }

        [Inject]
        private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }

        [Inject]
        IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        IUsersService _usersService { get; set; }

        [Inject]
        IRolesService _rolesService { get; set; }

        [Inject]
        IInteractionResultsService _interactionResultService { get; set; }

        [Inject]
        IInteractionDefinitionsService _interactionDefinitionService { get; set; }

        [Inject]
        IInteractionSequencesService _service { get; set; }

        [Inject]
        NavigationManager _navigationManager { get; set; }

        Telerik.Blazor.Components.TelerikForm _form { get; set; } = new();
        /// <summary>
        /// The form's model. It starts as an empty step for adding and is replaced in RefreshData
        /// when StepId is positive; every input's ValueChanged writes into it and SaveItem sends it
        /// as it stands.
        /// </summary>
        InteractionSequenceStepModel _selectedStep { get; set; } = new();
        List<InteractionDefinitionListModel> _interactionDefinitions { get; set; } = new();
        List<InteractionResultListModel> _interactionResults { get; set; } = new();
        private Telerik.Blazor.Components.TelerikGrid<InteractionSequenceNextStepModel> _resultsGridRef { get; set; }
        /// <summary>
        /// Becomes true once the step has an id, either when an existing step is loaded or after a
        /// successful save; until then the next-step grid is disabled.
        /// </summary>
        private bool _resultsGridEnabled { get; set; }
        private List<UserListModel> _users { get; set; } = new();
        /// <summary>
        /// Radio options whose Code values ROLE and PERSON are what _ownerType holds and what the
        /// owner picker and HandleOwnerTypeChange compare against; RefreshData finds them by Id 1
        /// and 2.
        /// </summary>
        private List<SelectOptionModel> _roleOrPerson { get; set; } = new();
        private List<RoleListModel> _roles = new();
        /// <summary>
        /// Chooses which owner picker is shown: only the exact value PERSON shows the person
        /// picker, and every other value shows the role picker.
        /// </summary>
        private string _ownerType { get; set; } = "Person";
        /// <summary>
        /// Targets offered in the next-step multi-select: the sequence's other steps plus an
        /// end-of-sequence entry with Id -1, all filled in OnInitializedAsync.
        /// </summary>
        private List<InteractionSequenceStepModel> _availableSteps = new();
        /// <summary>
        /// Sequences offered as a next sequence; the sequence being edited is removed in
        /// OnInitializedAsync.
        /// </summary>
        private List<InteractionSequenceListModel> _availableSequences = new();

        private int _nextId = -100;

        /// <summary>
        /// Sequence numbers are fixed per call site so the renderer's diff can match frames across
        /// renders. Helper methods receive a base number and add offsets to it, which is why gaps
        /// are left between the numbers written here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(0);
            builder.AddComponentParameter(1, "Model", _selectedStep);
            builder.AddComponentParameter(2, "ColumnSpacing", "20px");
            builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            // OnValidSubmit reaches SaveItem only when the DataAnnotationsValidator rendered here
            // finds the model valid.
            builder.AddComponentParameter(4, "FormValidation", (RenderFragment)RenderFormValidation);
            builder.AddComponentParameter(8, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddComponentParameter(196, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.AddComponentReferenceCapture(200, value => _form = (TelerikForm)value);
            builder.CloseComponent();

            // In read-only mode a separate Close button goes below the form; like the form's
            // cancel button it calls GoBack, which reports -1 to the parent.
            if (isReadonly)
            {
                builder.OpenElement(201, "div");
                builder.AddAttribute(202, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(203);
                builder.AddComponentParameter(204, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(205, "Icon", Telerik.FontIcons.FontIcon.ArrowLeft);
                builder.AddComponentParameter(206, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
                builder.AddComponentParameter(207, "ChildContent", (RenderFragment)(content => content.AddContent(208, _loc["CLOSE"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(5);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(7);
            builder.CloseComponent();
        }

        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenElement(9, "fieldset");
            // The disabled fieldset blocks native inputs when read-only or not editable; each
            // Telerik input also gets an Enabled flag with the same condition.
            builder.AddAttribute(10, "disabled", isReadonly || !IsEditable);

            builder.OpenComponent<FormGroup>(11);
            builder.AddComponentParameter(12, "Columns", 3);
            builder.AddComponentParameter(13, "ColumnSpacing", "20px");
            builder.AddComponentParameter(14, "LabelText", _loc["STEP_CONFIGURATION"].Value);
            builder.AddComponentParameter(15, "ChildContent", (RenderFragment)RenderStepConfiguration);
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(97);
            builder.AddComponentParameter(98, "Columns", 1);
            builder.AddComponentParameter(99, "ColumnSpacing", "20px");
            builder.AddComponentParameter(100, "LabelText", _loc["NEXT_STEP"].Value);
            builder.AddComponentParameter(101, "ChildContent", (RenderFragment)RenderNextStepGroup);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderStepConfiguration(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(16);
            builder.AddComponentParameter(17, "Field", "InteractionDefinitionId");
            builder.AddComponentParameter(18, "Template", (RenderFragment)(template =>
            {
                // The label at base 19 uses 19 to 22 and the combo box at base 24 uses 24 to 33,
                // so bases passed to the helpers must stay at least one helper width apart.
                RenderLabel(template, 19, "interactionId", _loc["INTERACTION"].Value);
                RenderComboBox(template, 24, _interactionDefinitions, "interactionId", "Id",
                    _selectedStep.InteractionDefinitionId,
                    value => _selectedStep.InteractionDefinitionId = value,
                    () => _selectedStep.InteractionDefinitionId);
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(35);
            builder.AddComponentParameter(36, "Field", "StepNumber");
            builder.AddComponentParameter(37, "LabelText", _loc["STEP_NUMBER"].Value);
            builder.AddComponentParameter(38, "Enabled", !isReadonly && IsEditable);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(40);
            builder.AddComponentParameter(41, "Field", "WaitTime");
            builder.AddComponentParameter(42, "LabelText", _loc["WAIT_TIME_DAYS"].Value);
            builder.AddComponentParameter(43, "Enabled", !isReadonly && IsEditable);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(45);
            builder.AddComponentParameter(46, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(47, "label");
                template.AddContent(48, _loc["OWNER_TYPE"].Value);
                template.CloseElement();

                template.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(50);
                template.AddComponentParameter(51, "Layout", RadioGroupLayout.Horizontal);
                template.AddComponentParameter(52, "Data", _roleOrPerson);
                template.AddComponentParameter(53, "TextField", "Name");
                template.AddComponentParameter(54, "ValueField", "Code");
                template.AddComponentParameter(55, "Enabled", !isReadonly && IsEditable);
                // Switching the owner type runs HandleOwnerTypeChange, which clears the other
                // owner id so at most one of RoleId and PersonId stays set.
                template.AddComponentParameter(56, "OnChange", EventCallback.Factory.Create<object>(this, HandleOwnerTypeChange));
                template.AddComponentParameter(57, "Value", _ownerType);
                template.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _ownerType = value));
                template.AddComponentParameter(59, "ValueExpression", (Expression<Func<string>>)(() => _ownerType));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            // Only the exact code PERSON shows the person picker and returns early; any other
            // value falls through to the role picker below.
            if (_ownerType == "PERSON")
            {
                builder.OpenComponent<FormItem>(60);
                builder.AddComponentParameter(61, "Field", "PersonId");
                builder.AddComponentParameter(62, "Template", (RenderFragment)(template =>
                {
                    RenderLabel(template, 63, "userid", _loc["OWNER"].Value);
                    // Users are matched on PersonId rather than Id, so the value written into the
                    // step is the person's id.
                    RenderComboBox(template, 68, _users, "userid", "PersonId",
                        _selectedStep.PersonId,
                        value => _selectedStep.PersonId = value,
                        () => _selectedStep.PersonId);
                }));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<FormItem>(78);
            builder.AddComponentParameter(79, "Field", "RoleId");
            builder.AddComponentParameter(80, "Template", (RenderFragment)(template =>
            {
                RenderLabel(template, 81, "roleid", _loc["ROLE"].Value);
                RenderComboBox(template, 86, _roles, "roleid", "Id",
                    _selectedStep.RoleId,
                    value => _selectedStep.RoleId = value,
                    () => _selectedStep.RoleId);
            }));
            builder.CloseComponent();
        }

        private void RenderNextStepGroup(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(102);
            // Disabled until the step has an id, because next-step rows are loaded for an existing
            // StepId.
            builder.AddComponentParameter(103, "Enabled", _resultsGridEnabled);
            builder.AddComponentParameter(104, "Template", (RenderFragment)RenderNextStepsGrid);
            builder.CloseComponent();
        }

        private void RenderNextStepsGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<InteractionSequenceNextStepModel>>(105);
            // Add and remove replace this list with a new instance, so the grid sees a new Data
            // reference and re-renders its rows.
            builder.AddComponentParameter(106, "Data", _selectedStep.NextSteps);
            builder.AddComponentParameter(107, "Sortable", true);
            builder.AddComponentParameter(108, "Groupable", false);
            builder.AddComponentParameter(109, "Resizable", true);
            builder.AddComponentParameter(110, "Reorderable", true);
            builder.AddComponentParameter(111, "FilterMode", GridFilterMode.None);
            builder.AddComponentParameter(112, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(113);
                export.AddComponentParameter(114, "FileName", "results-export");
                export.AddComponentParameter(115, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddComponentParameter(116, "GridToolBarTemplate", (RenderFragment)RenderResultsToolBar);
            builder.AddComponentParameter(137, "GridColumns", (RenderFragment)RenderResultsColumns);
            builder.AddComponentReferenceCapture(195, value => _resultsGridRef = (TelerikGrid<InteractionSequenceNextStepModel>)value);
            builder.CloseComponent();
        }

        private void RenderResultsToolBar(RenderTreeBuilder builder)
        {
            // Adding rows is offered only when editable. Refresh is always shown; it reloads rows
            // from the server, which replaces any unsaved row edits.
            if (!isReadonly && IsEditable)
            {
                builder.OpenComponent<GridCommandButton>(117);
                builder.AddComponentParameter(118, "Icon", Telerik.FontIcons.FontIcon.Plus);
                builder.AddComponentParameter(119, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewResultClick));
                builder.AddComponentParameter(120, "ChildContent", (RenderFragment)(content => content.AddContent(121, _loc["ADD_NEW"].Value)));
                builder.CloseComponent();
            }

            builder.OpenComponent<GridCommandButton>(122);
            builder.AddComponentParameter(123, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddComponentParameter(124, "ChildContent", (RenderFragment)(content => content.AddContent(125, _loc["REFRESH"].Value)));
            builder.CloseComponent();

            builder.AddMarkupContent(126, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<GridCommandButton>(127);
            // The built-in ExcelExport command uses the GridExcelExport settings above: every page
            // is exported to a file named results-export.
            builder.AddComponentParameter(128, "Command", "ExcelExport");
            builder.AddComponentParameter(129, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(130, "i");
                content.AddAttribute(131, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(132, "style", "color: green;");
                content.AddAttribute(133, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(135);
            builder.AddComponentParameter(136, "DebounceDelay", 200);
            builder.CloseComponent();
        }

        private void RenderResultsColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(138);
            builder.AddComponentParameter(139, "Field", "ResultId");
            builder.AddComponentParameter(140, "Title", _loc["IF_RESULT"].Value);
            // Each cell binds directly to its row object, so a selection changes the row held in
            // NextSteps without a separate update step.
            builder.AddComponentParameter(141, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as InteractionSequenceNextStepModel;
                RenderComboBox(cell, 142, _interactionResults, "resultId", "Id",
                    item.ResultId,
                    value => item.ResultId = value,
                    () => item.ResultId);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(153);
            builder.AddComponentParameter(154, "Field", "NextStepNumber");
            builder.AddComponentParameter(155, "Title", _loc["NEXT_STEP"].Value);
            builder.AddComponentParameter(156, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as InteractionSequenceNextStepModel;
                // Values come from each entry's Id, so choosing the end-of-sequence entry puts -1
                // into NextStepNumbers.
                RenderMultiSelect(cell, 157, "nextstep", _availableSteps, "StepCaption", _loc["SELECT_A_STEP"].Value,
                    item.NextStepNumbers,
                    value => item.NextStepNumbers = value,
                    () => item.NextStepNumbers);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(170);
            builder.AddComponentParameter(171, "Field", "NextSequenceId");
            builder.AddComponentParameter(172, "Title", _loc["NEXT_SEQUENCE"].Value);
            builder.AddComponentParameter(173, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as InteractionSequenceNextStepModel;
                RenderMultiSelect(cell, 174, "nextseq", _availableSequences, "Name", _loc["SELECT_A_SEQUENCE"].Value,
                    item.NextSequences,
                    value => item.NextSequences = value,
                    () => item.NextSequences);
            }));
            builder.CloseComponent();

            // The delete column exists only in editable mode, matching the Add button in the
            // toolbar.
            if (IsEditable && !isReadonly)
            {
                builder.OpenComponent<GridColumn>(186);
                builder.AddComponentParameter(187, "Width", "50px");
                builder.AddComponentParameter(188, "Template", (RenderFragment<object>)(context => cell =>
                {
                    var item = context as InteractionSequenceNextStepModel;
                    if (item != null)
                    {
                        cell.OpenElement(189, "span");
                        cell.AddAttribute(190, "style", "cursor: pointer;");
                        // The lambda captures this row's object so that RemoveRange can find
                        // exactly that instance.
                        cell.AddAttribute(191, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                        cell.OpenElement(192, "i");
                        cell.AddAttribute(193, "title", _loc["DELETE"].Value);
                        cell.AddAttribute(194, "class", "fas fa-trash");
                        cell.CloseElement();
                        cell.CloseElement();
                    }
                }));
                builder.CloseComponent();
            }
        }

        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(197);
            builder.AddComponentParameter(198, "isReadonly", isReadonly && !IsEditable);
            // Cancel goes through GoBack, which sets StepId to -1 and tells the parent.
            builder.AddComponentParameter(199, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence to sequence + 3; forId should match the Id given to the input it labels,
        /// as the callers do.
        /// </summary>
        private void RenderLabel(RenderTreeBuilder builder, int sequence, string forId, string text)
        {
            builder.OpenElement(sequence, "label");
            builder.AddAttribute(sequence + 1, "for", forId);
            builder.AddAttribute(sequence + 2, "class", "k-label k-form-label");
            builder.AddContent(sequence + 3, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Uses sequence to sequence + 9 and always shows each item's Name. The ValueExpression
        /// lets the form's EditContext tie validation to the bound field. Creating the callback
        /// with this makes the component re-render after a change.
        /// </summary>
        private void RenderComboBox<TItem, TValue>(RenderTreeBuilder builder, int sequence, List<TItem> data, string id, string valueField,
            TValue value, Action<TValue> valueChanged, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenComponent<TelerikComboBox<TItem, TValue>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Data", data);
            builder.AddComponentParameter(sequence + 2, "Id", id);
            builder.AddComponentParameter(sequence + 3, "TextField", "Name");
            builder.AddComponentParameter(sequence + 4, "ValueField", valueField);
            builder.AddComponentParameter(sequence + 5, "Width", "100%");
            builder.AddComponentParameter(sequence + 6, "Enabled", !isReadonly && IsEditable);
            builder.AddComponentParameter(sequence + 7, "Value", value);
            builder.AddComponentParameter(sequence + 8, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
            builder.AddComponentParameter(sequence + 9, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence to sequence + 11 and always takes int values from each item's Id.
        /// AutoClose false keeps the list open for several picks, and Filterable lets the user type
        /// to narrow it.
        /// </summary>
        private void RenderMultiSelect<TItem>(RenderTreeBuilder builder, int sequence, string id, List<TItem> data, string textField, string placeholder,
            List<int> value, Action<List<int>> valueChanged, Expression<Func<List<int>>> valueExpression)
        {
            builder.OpenComponent<TelerikMultiSelect<TItem, int>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Id", id);
            builder.AddComponentParameter(sequence + 2, "Data", data);
            builder.AddComponentParameter(sequence + 3, "TextField", textField);
            builder.AddComponentParameter(sequence + 4, "ValueField", "Id");
            builder.AddComponentParameter(sequence + 5, "Placeholder", placeholder);
            builder.AddComponentParameter(sequence + 6, "Filterable", true);
            builder.AddComponentParameter(sequence + 7, "AutoClose", false);
            builder.AddComponentParameter(sequence + 8, "Enabled", !isReadonly && IsEditable);
            builder.AddComponentParameter(sequence + 9, "Value", value);
            builder.AddComponentParameter(sequence + 10, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
            builder.AddComponentParameter(sequence + 11, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Order matters here: lookups and _roleOrPerson must exist before RefreshData, and the
        /// role and user lists are fetched after it so that they get the loaded step's ids.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var response = await _service.GetAsync(SequenceId);
            // Drops the step being edited so it is not offered as its own next step; with a new
            // step's StepId of 0 or less nothing matches unless a step has such an Id.
            _availableSteps = response.Steps.Except(response.Steps.Where(x => x.Id == StepId)).ToList();
            // Builds the display text shown in the multi-select, for example StepNumber 3 with
            // InteractionName Call gives 3 - Call.
            _availableSteps.ForEach((item) => { item.StepCaption = $"{item.StepNumber} - {item.InteractionName}"; });
            // Extra entry meaning end of sequence, with Id and StepNumber -1 so it never collides
            // with a positive id.
            _availableSteps.Add(new InteractionSequenceStepModel() { Id = -1, StepNumber = -1, InteractionName = _loc["END_SEQUENCE"], StepCaption = _loc["END_SEQUENCE"] });

            _availableSequences = await _service.GetListAsync();
            _availableSequences = _availableSequences.Except(_availableSequences.Where(x => x.Id == SequenceId)).ToList();

            _interactionDefinitions = await _interactionDefinitionService.GetListAsync();
            _interactionResults = await _interactionResultService.GetListAsync();
            _roleOrPerson = new List<SelectOptionModel>()
            {
               new SelectOptionModel() { Code="ROLE",Name=_loc["ROLE"], Id=1 },
               new SelectOptionModel() { Code="PERSON",Name=_loc["PERSON"], Id=2 },
            };

            // RefreshData looks up _roleOrPerson entries by Id 1 and 2 and uses the result without
            // a null check, so the list must be filled before this call.
            await RefreshData();

            // Passes the RoleId and PersonId of the step loaded by RefreshData; for a new step
            // they are those of the empty model.
            _roles = await _rolesService.GetListAsync(true, _selectedStep.RoleId);
            _users = await _usersService.GetListAsync(true, _selectedStep.PersonId);
        }

        private async Task RefreshData()
        {
            // Only an existing step is loaded; for zero or negative ids nothing here changes.
            if (StepId > 0)
            {
                _resultsGridEnabled = true;
                _selectedStep = Steps.FirstOrDefault(x => x.Id == StepId);
                var nextSteps = await _service.GetNextStepsAsync(SequenceId, StepId);
                _selectedStep.NextSteps = ProcessNextSteps(nextSteps);
                // Owner type follows whichever single id is set: only RoleId gives ROLE, and only
                // PersonId gives PERSON. When both or neither are set, _ownerType keeps its
                // current value.
                if (_selectedStep.RoleId.HasValue && !_selectedStep.PersonId.HasValue)
                {
                    _ownerType = _roleOrPerson.FirstOrDefault(x => x.Id == 1).Code; // ROLE
                }                
                else if (_selectedStep.PersonId.HasValue && !_selectedStep.RoleId.HasValue)
                {
                    _ownerType = _roleOrPerson.FirstOrDefault(x => x.Id == 2).Code; // PERSON
                }
                // HandleRefreshClick is async void, so its event completes at the first await;
                // this call makes the loaded data appear once it arrives.
                StateHasChanged();
            }
        }

        /// <summary>
        /// Collapses one row per result and target into one row per result. For example, rows
        /// (result 5, next step 2), (5, next sequence 9) and (7, next step -1) become result 5 with
        /// steps [2] and sequences [9], plus result 7 with steps [-1]. Empty input gives an empty
        /// list.
        /// </summary>
        private List<InteractionSequenceNextStepModel> ProcessNextSteps(List<InteractionSequenceNextStepModel> nextSteps)
        {
            // Unique Ids will have multiple entries/records (reminder:each record processed indiviually)
            // The same interaction result returned now has multiple next steps. This is a grouping of results with many next steps
            List<InteractionSequenceNextStepModel> interactionsSequenceNExtStepModels = new List<InteractionSequenceNextStepModel>();
            if (nextSteps.Count() > 0)
            {
                foreach (var resId in nextSteps.Select(x => x.ResultId).Distinct().ToList())
                {
                    // The first row for each result is reused as the grouped row, so its own
                    // NextStepNumber or NextSequenceId is added along with the others. Its
                    // NextSequences and NextStepNumbers lists must be non-null, and values they
                    // already hold are kept.
                    var itemsToAdd = nextSteps.FirstOrDefault(x => x.ResultId == resId);
                    foreach (var nextStep in nextSteps.Where(x => x.ResultId == resId))
                    {
                        if (nextStep.NextSequenceId.HasValue) { itemsToAdd.NextSequences.Add(nextStep.NextSequenceId.Value); }
                        if (nextStep.NextStepNumber.HasValue) { itemsToAdd.NextStepNumbers.Add(nextStep.NextStepNumber.Value); }
                    }
                    interactionsSequenceNExtStepModels.Add(itemsToAdd);
                }
            }
            return interactionsSequenceNExtStepModels;
        }

        /// <summary>
        /// Sets the local parameter and raises StepIdChanged so a bound parent receives the same
        /// value.
        /// </summary>
        private async Task UpdateStepIdParam(int value)
        {
            StepId = value;
            await StepIdChanged.InvokeAsync(StepId);
        }

        /// <summary>
        /// Sends _selectedStep, then on success reports the id returned by the server and closes
        /// the form; on failure it keeps the form open with the server's message.
        /// </summary>
        private async Task SaveItem()
        {
            HttpResponseMessage response;
            // A positive StepId updates the existing step; otherwise the step is added to the
            // sequence.
            if (StepId > 0)
                response = await _service.UpdateStepAsync(SequenceId, StepId, _selectedStep);
            else
                response = await _service.AddStepAsync(SequenceId, _selectedStep);

            // Only OK and Created count as success; any other status goes to the error branch.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["APPLICATION_PAGE_SAVED"]);
                string responseContent = await response.Content.ReadAsStringAsync();
                // The response body must be the step's id as plain integer text; anything else
                // makes int.Parse throw before the form closes.
                await UpdateStepIdParam(int.Parse(responseContent));
                _resultsGridEnabled = true;
                await OnFormClosing.InvokeAsync();
            }
            else
            {
                // The raw response body is shown as the error details.
                string responseContent = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Save failed.", responseContent);
            }
        }

        /// <summary>
        /// A handler with no return value, so callers do not await the refresh; RefreshData calls
        /// StateHasChanged itself.
        /// </summary>
        async void HandleRefreshClick()
        {
            await RefreshData();
        }

        void HandleAddNewResultClick()
        {
            _nextId++;
            // The new row carries only the current StepId; result and targets are chosen
            // afterwards in the grid cells.
            var newItem = new InteractionSequenceNextStepModel() { StepId = StepId };
            _selectedStep.NextSteps.Add(newItem);
            // Copying into a new List gives the grid a new Data reference, so the added row shows.
            var res = _selectedStep.NextSteps.ToArray();
            _selectedStep.NextSteps = res.ToList();
        }

        private async Task GoBack()
        {
            // -1 is a non-positive id, which RefreshData and SaveItem treat as no existing step.
            await UpdateStepIdParam(-1);
        }

        void HandleOwnerTypeChange()
        {
            // Keeps a single owner: choosing PERSON clears RoleId, and any other choice clears
            // PersonId.
            if (_ownerType == "PERSON") { _selectedStep.RoleId = null;  } else { _selectedStep.PersonId = null;  }
        }

        private void RemoveRange(InteractionSequenceNextStepModel item)
        {
            // The row is found by reference, so only the clicked row is removed.
            var record = _selectedStep.NextSteps.FirstOrDefault(w => ReferenceEquals(w, item));
            _selectedStep.NextSteps.Remove(record);
            // As in HandleAddNewResultClick, a new List instance makes the grid notice the
            // removal.
            var res = _selectedStep.NextSteps.ToArray();
            _selectedStep.NextSteps = res.ToList();
        }

        void HandleNextStepChange(InteractionSequenceNextStepModel nextStep)
        {
            // Choosing end of sequence together with other steps collapses the selection to just
            // -1, for example [2, -1, 4] becomes [-1]; a null row is ignored.
            if (nextStep != null && nextStep.NextStepNumbers.Contains(-1)) { nextStep.NextStepNumbers = new List<int> { -1 }; }
        }
    }
}
