/*
 * Renders a Telerik form that builds one workflow filter. The user picks an entity, then one of
 * its attributes, then a condition allowed for that attribute's data type, and finally one or more
 * values whose editor depends on the data type. FetchData loads the condition types and entity
 * descriptors once at initialization. Each later pick runs HandleWorkflowEntityDescriptorChanged,
 * HandleAttributeSelected or HandleConditionSelected, and each of these clears the state that
 * depended on the previous choice. Entered values stay in per-type lists until HandleSubmitFilter,
 * which is public and not called by the rendered form, turns them into the filter's string
 * PropertyValues. PassExistingFilter replays the same chain for a stored filter and locks the
 * form, and HandleResetFilter unlocks it and starts over.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Web.Shared.Framework;
using System.Net.Http;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows
{
    /// <summary>
    /// State is split in two parts: _filter is what callers get back, while the selection fields
    /// and typed value lists drive rendering and are folded into _filter only on submit.
    /// </summary>
    public class FilterDetails : ComponentBase
    {
        [Inject] private HttpClient _httpClient { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// Supplies the option list for LIST attributes, looked up by the attribute's name.
        /// </summary>
        [Inject] private ISystemConfigurationConstantLists _listService { get; set; }
        [Inject] private IWorkflowsService _service { get; set; }
        /// <summary>
        /// FetchData preselects this entity and keeps only it and any descriptor displayed as
        /// Student among the entity choices.
        /// </summary>
        [Parameter] public int WorkflowEntityDescriptorIdDefault { get; set; }
        /// <summary>
        /// When the parent supplies this, FetchData skips its own attribute fetch, but any entity
        /// change or PassExistingFilter overwrites it with a freshly loaded list.
        /// </summary>
        [Parameter] public List<WorkflowAttributeDescriptorModel> _attributes { get; set; }

        /// <summary>
        /// Only the exact value FILTER shows the entity picker; any other value hides it, so the
        /// entity stays at the default set by FetchData.
        /// </summary>
        [Parameter] public string TriggerOrFilter { get; set; } = "FILTER";
        /// <summary>
        /// Bound to the form as its model. Its PropertyValues are refreshed from the typed lists
        /// only in HandleSubmitFilter, not while the user edits.
        /// </summary>
        public GenericFilterModel _filter { get; set; } = new GenericFilterModel();
        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it stays null until the form has
        /// rendered once.
        /// </summary>
        public TelerikForm FilterForm { get; set; }
        public List<WorkflowEntityDescriptorModel> _entityDescriptorModels { get; set; } = new List<WorkflowEntityDescriptorModel>();
        /// <summary>
        /// Holds every condition type, loaded once by FetchData; _availableConditionTypes below is
        /// the subset that fits the selected attribute and is the one the radio group shows.
        /// </summary>
        public List<ConditionTypeModel> _conditionTypes { get; set; } = new List<ConditionTypeModel>();
        public List<ConditionTypeModel> _availableConditionTypes { get; set; } = new List<ConditionTypeModel>();
        public WorkflowEntityDescriptorModel _entitySelected { get; set; }
        public WorkflowAttributeDescriptorModel _attributeSelected { get; set; }
        /// <summary>
        /// Non-null only after HandleConditionSelected resolves the picked condition;
        /// BuildPropertyValues renders no value editors while this is null.
        /// </summary>
        public ConditionTypeModel _conditionTypeSelected { get; set; }
        /// <summary>
        /// Options for the FK multiselect, reloaded by HandleAttributeSelected for each FK, FK_INST
        /// or FK_TENANT attribute.
        /// </summary>
        public List<GenericTypeModel> _availableFkTypes { get; set; } = new List<GenericTypeModel>();
        public List<ListValue> _listAvailableValues { get; set; } = new List<ListValue>();

        /// <summary>
        /// There is one entry list per data type, and only the list matching the selected
        /// AttributeDataType is edited and submitted. DATE_TIME and DATE_TIME_OFFSET share
        /// _dateValues, while FK, FK_INST and FK_TENANT share _fkValues.
        /// </summary>
        public List<IntValue> _intValues { get; set; } = new List<IntValue>();
        public List<BoolValue> _boolValues { get; set; } = new List<BoolValue>();
        public List<StringValue> _stringValues { get; set; } = new List<StringValue>();
        public List<DecimalValue> _decimalValues { get; set; } = new List<DecimalValue>();
        public List<DateValue> _dateValues { get; set; } = new List<DateValue>();
        public List<int> _fkValues { get; set; } = new List<int>();
        public List<string> _listValues { get; set; } = new List<string>();
        /// <summary>
        /// Set at the end of FetchData and exposed through IsFilterDetailsInitialized, so a caller
        /// can tell when the descriptor lists are loaded.
        /// </summary>
        public bool isInitialized { get; set; }
        /// <summary>
        /// Turned off by PassExistingFilter and back on by HandleResetFilter; it feeds every
        /// picker, editor and button's Enabled attribute.
        /// </summary>
        public bool isFormEnabled { get; set; } = true;


        [CascadingParameter] public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Renders the form around _filter with data-annotation validation and the four form items,
        /// then appends the component's local style block after the form.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(0);
            builder.AddAttribute(1, "Model", _filter);
            builder.AddAttribute(2, "FormValidation", (RenderFragment)(validationBuilder =>
            {
                validationBuilder.OpenComponent<DataAnnotationsValidator>(3);
                validationBuilder.CloseComponent();
                validationBuilder.OpenComponent<ValidationSummary>(4);
                validationBuilder.CloseComponent();
            }));
            builder.AddAttribute(5, "FormItems", (RenderFragment)BuildFormItems);
            // An empty fragment takes the place of the form's default buttons, so the form renders
            // no submit control of its own.
            builder.AddAttribute(6, "FormButtons", (RenderFragment)(buttonsBuilder => { }));
            builder.AddComponentReferenceCapture(7, component => { FilterForm = (TelerikForm)component; });
            builder.CloseComponent();
            builder.AddMarkupContent(8, "<style>\n\n    .scrollable-dropdown {\n        max-height: 300px;\n        overflow-y: auto;\n    }\n\n    .setUpPropertyValues{\n        \n        margin:10px;\n    }\n\n    .buttomTrash{\n        margin-left: 10px;\n        background-color: transparent;\n        border:none;\n    }\n\n    .d-flex{\n        margin-bottom:10px;\n    }\n\n\n</style>");
        }

        private void BuildFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(10);
            builder.AddAttribute(11, "Template", (RenderFragment)(itemBuilder =>
            {
                // The entity picker is rendered only in FILTER mode, but the FormItem wrapper is
                // emitted either way and stays empty otherwise.
                if (TriggerOrFilter == "FILTER")
                {
                    itemBuilder.OpenElement(12, "label");
                    itemBuilder.AddAttribute(13, "for", "workflowEntityDescriptoriD");
                    itemBuilder.AddContent(14, _loc["SELECT_A_OBJECT"].Value);
                    itemBuilder.CloseElement();
                    itemBuilder.OpenComponent<TelerikRadioGroup<WorkflowEntityDescriptorModel, int>>(15);
                    itemBuilder.AddAttribute(16, "Enabled", isFormEnabled);
                    itemBuilder.AddAttribute(17, "Data", _entityDescriptorModels);
                    itemBuilder.AddAttribute(18, "TextField", "NameDisplay");
                    itemBuilder.AddAttribute(19, "ValueField", "Id");
                    // The handler reads the new id from _filter.WorkflowEntityDescriptorId, which
                    // the ValueChanged callback below keeps updated.
                    itemBuilder.AddAttribute(20, "OnChange", EventCallback.Factory.Create<object>(this, HandleWorkflowEntityDescriptorChanged));
                    itemBuilder.AddAttribute(21, "Id", "workflowEntityDescriptorId");
                    itemBuilder.AddAttribute(22, "Value", _filter.WorkflowEntityDescriptorId);
                    itemBuilder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { _filter.WorkflowEntityDescriptorId = value; }));
                    itemBuilder.AddAttribute(24, "ValueExpression", (Expression<Func<int>>)(() => _filter.WorkflowEntityDescriptorId));
                    itemBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(30);
            builder.AddAttribute(31, "Template", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(32, "label");
                itemBuilder.AddAttribute(33, "for", "entity");
                itemBuilder.AddContent(34, _loc["SELECT_A_PROPERTY"].Value);
                itemBuilder.CloseElement();
                itemBuilder.OpenComponent<TelerikComboBox<WorkflowAttributeDescriptorModel, string>>(35);
                itemBuilder.AddAttribute(36, "Enabled", isFormEnabled);
                itemBuilder.AddAttribute(37, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                // Shows whatever attribute list is current; it is replaced after each entity
                // change, so the options follow the selected entity.
                itemBuilder.AddAttribute(38, "Data", _attributes);
                itemBuilder.AddAttribute(39, "TextField", "AttributeNameDisplay");
                itemBuilder.AddAttribute(40, "ValueField", "AttributeName");
                // HandleAttributeSelected reads the chosen AttributeName from _filter rather than
                // from the event argument.
                itemBuilder.AddAttribute(41, "OnChange", EventCallback.Factory.Create<object>(this, HandleAttributeSelected));
                itemBuilder.AddAttribute(42, "Id", "entity");
                itemBuilder.AddAttribute(43, "Value", _filter.AttributeName);
                itemBuilder.AddAttribute(44, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _filter.AttributeName = value; }));
                itemBuilder.AddAttribute(45, "ValueExpression", (Expression<Func<string>>)(() => _filter.AttributeName));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(50);
            // Enabled is set on the FormItem wrappers here, and the pickers and editors also get
            // Enabled directly.
            builder.AddAttribute(51, "Enabled", isFormEnabled);
            builder.AddAttribute(52, "Field", "ConditionTypeId");
            builder.AddAttribute(53, "Template", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(54, "label");
                itemBuilder.AddAttribute(55, "for", "conditionType");
                itemBuilder.AddAttribute(56, "class", "k-label k-form-label");
                itemBuilder.AddContent(57, _loc["CONDITION_TO_APPLY"].Value);
                itemBuilder.AddContent(58, "*:");
                itemBuilder.CloseElement();
                itemBuilder.OpenComponent<TelerikRadioGroup<ConditionTypeModel, int>>(59);
                // Only the conditions matching the selected attribute's data type are offered; the
                // list is empty until an attribute is picked, so no condition can be chosen before
                // that.
                itemBuilder.AddAttribute(60, "Data", _availableConditionTypes);
                itemBuilder.AddAttribute(61, "Id", "conditionType");
                itemBuilder.AddAttribute(62, "ValueField", "Id");
                itemBuilder.AddAttribute(63, "TextField", "Name");
                itemBuilder.AddAttribute(64, "OnChange", EventCallback.Factory.Create<object>(this, HandleConditionSelected));
                itemBuilder.AddAttribute(65, "Value", _filter.ConditionTypeId);
                itemBuilder.AddAttribute(66, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { _filter.ConditionTypeId = value; }));
                itemBuilder.AddAttribute(67, "ValueExpression", (Expression<Func<int>>)(() => _filter.ConditionTypeId));
                itemBuilder.AddAttribute(68, "Enabled", isFormEnabled);
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(70);
            builder.AddAttribute(71, "Enabled", isFormEnabled);
            // The value editors come last and appear only once both an attribute and a condition
            // are resolved.
            builder.AddAttribute(72, "Template", (RenderFragment)BuildPropertyValues);
            builder.CloseComponent();
        }

        /// <summary>
        /// Picks the editors from the attribute's data type. FK types get a multiselect, LIST gets
        /// a multiselect, and the scalar types get one row per entry in their typed list. The +
        /// button appears only for == and != conditions.
        /// </summary>
        private void BuildPropertyValues(RenderTreeBuilder builder)
        {
            // Both are needed: the data type picks the editor, and the condition decides whether
            // more values can be added.
            if (_conditionTypeSelected == null || _attributeSelected == null)
            {
                return;
            }

            string dataType = _attributeSelected.AttributeDataType;
            // All three FK variants share one multiselect over _availableFkTypes, and the selected
            // ids go into _fkValues.
            if (dataType == "FK" || dataType == "FK_INST" || dataType == "FK_TENANT")
            {
                builder.OpenComponent<TelerikMultiSelect<GenericTypeModel, int>>(100);
                builder.AddAttribute(101, "Data", _availableFkTypes);
                builder.AddAttribute(102, "AutoClose", false);
                builder.AddAttribute(103, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                builder.AddAttribute(104, "TextField", "Name");
                builder.AddAttribute(105, "ValueField", "Id");
                builder.AddAttribute(106, "Value", _fkValues);
                builder.AddAttribute(107, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => { _fkValues = value; }));
                builder.AddAttribute(108, "ValueExpression", (Expression<Func<List<int>>>)(() => _fkValues));
                builder.AddAttribute(109, "Enabled", isFormEnabled);
                builder.CloseComponent();
            }
            else if (_conditionTypeSelected.Condition == "==" || _conditionTypeSelected.Condition == "!=")
            {
                // BOOL and LIST never get the + button, so a BOOL filter keeps exactly the single
                // entry from SetUpPropertyValues. Conditions other than == and != also keep only
                // the one entry made when the condition was picked.
                if (dataType != "BOOL" && dataType != "LIST")
                {
                    builder.OpenComponent<TelerikButton>(110);
                    builder.AddAttribute(111, "Class", "setUpPropertyValues");
                    builder.AddAttribute(112, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SetUpPropertyValues));
                    builder.AddAttribute(113, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(114, "+")));
                    builder.AddAttribute(115, "Enabled", isFormEnabled);
                    builder.CloseComponent();
                }
            }

            // This is a separate if rather than part of the chain above, because LIST is not an FK
            // type and so falls through the first chain without rendering anything.
            if (dataType == "LIST")
            {
                builder.OpenComponent<TelerikMultiSelect<ListValue, string>>(120);
                builder.AddAttribute(121, "Data", _listAvailableValues);
                builder.AddAttribute(122, "AutoClose", false);
                builder.AddAttribute(123, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                builder.AddAttribute(124, "TextField", "Value");
                builder.AddAttribute(125, "ValueField", "Key");
                builder.AddAttribute(126, "Value", _listValues);
                builder.AddAttribute(127, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => { _listValues = value; }));
                builder.AddAttribute(128, "ValueExpression", (Expression<Func<List<string>>>)(() => _listValues));
                builder.AddAttribute(129, "Enabled", isFormEnabled);
                builder.CloseComponent();
            }

            // The Count guard skips rendering when no entry exists yet, for example while
            // HandleConditionSelected is still building the lists.
            if (dataType == "NUMBER_INT" && _intValues.Count > 0)
            {
                for (int a = 0; a < _intValues.Count; a++)
                {
                    IntValue val = _intValues[a];
                    // A per-iteration copy of the loop variable is needed because a C# for loop
                    // shares one variable across iterations. Without the copy, every remove button
                    // would capture the final value (Count) and RemoveAt would fail.
                    int index = a;
                    builder.OpenElement(130, "div");
                    builder.AddAttribute(131, "class", "d-flex");
                    builder.OpenComponent<TelerikNumericTextBox<int>>(132);
                    builder.AddAttribute(133, "Value", val.Value);
                    builder.AddAttribute(134, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { val.Value = value; }));
                    builder.AddAttribute(135, "ValueExpression", (Expression<Func<int>>)(() => val.Value));
                    builder.AddAttribute(137, "Enabled", isFormEnabled);
                    builder.CloseComponent();
                    // The trash button is shown only when there are two or more entries, so the
                    // last remaining value cannot be removed.
                    if (_intValues.Count > 1)
                    {
                        BuildRemoveButton(builder, 136, index);
                    }
                    builder.CloseElement();
                }
            }
            else if (dataType == "BOOL" && _boolValues.Count > 0)
            {
                // Only the first BOOL entry is rendered and bound; stored filters with more than
                // one BOOL value still have the extra entries kept and submitted.
                builder.OpenComponent<TelerikSwitch<bool>>(140);
                builder.AddAttribute(141, "Value", _boolValues[0].Value);
                builder.AddAttribute(142, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _boolValues[0].Value = value; }));
                builder.AddAttribute(143, "ValueExpression", (Expression<Func<bool>>)(() => _boolValues[0].Value));
                builder.AddAttribute(144, "Enabled", isFormEnabled);
                builder.CloseComponent();
            }
            else if (dataType == "NUMBER_DECIMAL" && _decimalValues.Count > 0)
            {
                for (int c = 0; c < _decimalValues.Count; c++)
                {
                    DecimalValue val = _decimalValues[c];
                    int index = c;
                    builder.OpenElement(150, "div");
                    builder.AddAttribute(151, "class", "d-flex");
                    builder.OpenComponent<TelerikNumericTextBox<decimal>>(152);
                    // Restricts input to two decimal places in the editor; the stored decimal is
                    // whatever the box produces.
                    builder.AddAttribute(153, "Decimals", 2);
                    builder.AddAttribute(154, "Value", val.Value);
                    builder.AddAttribute(155, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => { val.Value = value; }));
                    builder.AddAttribute(156, "ValueExpression", (Expression<Func<decimal>>)(() => val.Value));
                    builder.AddAttribute(158, "Enabled", isFormEnabled);
                    builder.CloseComponent();
                    if (_decimalValues.Count > 1)
                    {
                        BuildRemoveButton(builder, 157, index);
                    }
                    builder.CloseElement();
                }
            }
            else if ((dataType == "DATE_TIME" || dataType == "DATE_TIME_OFFSET") && _dateValues.Count > 0)
            {
                for (int i = 0; i < _dateValues.Count; i++)
                {
                    DateValue val = _dateValues[i];
                    int index = i;
                    builder.OpenElement(160, "div");
                    builder.AddAttribute(161, "class", "d-flex");
                    // Both DATE_TIME and DATE_TIME_OFFSET attributes are edited with a plain
                    // DateTime picker over the shared _dateValues list.
                    builder.OpenComponent<TelerikDatePicker<DateTime>>(162);
                    builder.AddAttribute(163, "Value", val.Value);
                    builder.AddAttribute(164, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => { val.Value = value; }));
                    builder.AddAttribute(165, "ValueExpression", (Expression<Func<DateTime>>)(() => val.Value));
                    builder.AddAttribute(167, "Enabled", isFormEnabled);
                    builder.CloseComponent();
                    if (_dateValues.Count > 1)
                    {
                        BuildRemoveButton(builder, 166, index);
                    }
                    builder.CloseElement();
                }
            }
            else if (dataType == "STRING" && _stringValues.Count > 0)
            {
                for (int r = 0; r < _stringValues.Count; r++)
                {
                    StringValue val = _stringValues[r];
                    int index = r;
                    builder.OpenElement(170, "div");
                    builder.AddAttribute(171, "class", "d-flex");
                    builder.OpenComponent<TelerikTextArea>(172);
                    builder.AddAttribute(173, "Value", val.Value);
                    builder.AddAttribute(174, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { val.Value = value; }));
                    builder.AddAttribute(175, "ValueExpression", (Expression<Func<string>>)(() => val.Value));
                    builder.AddAttribute(177, "Enabled", isFormEnabled);
                    builder.CloseComponent();
                    if (_stringValues.Count > 1)
                    {
                        BuildRemoveButton(builder, 176, index);
                    }
                    builder.CloseElement();
                }
            }
        }

        /// <summary>
        /// Emits the trash button for one value row. OpenRegion gives the button its own sequence
        /// numbering starting at 0, so its numbers cannot collide with the caller's frame numbers.
        /// </summary>
        private void BuildRemoveButton(RenderTreeBuilder builder, int sequence, int index)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikButton>(0);
            builder.AddAttribute(1, "Class", "buttomTrash");
            // Captures the row index passed in, so RemovePropertyValues removes that specific
            // entry from the list matching the current data type.
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemovePropertyValues(index)));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddMarkupContent(4, "<i class=\"fa fa-trash\"></i>")));
            builder.AddAttribute(5, "Enabled", isFormEnabled);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            await FetchData();
        }

        /// <summary>
        /// Loads the condition types and entity descriptors, narrows the entity choices, preselects
        /// the default entity and, if the parent gave no attribute list, loads that entity's
        /// attributes. It ends by marking the component initialized.
        /// </summary>
        public async Task FetchData()
        {
            _conditionTypes = await _service.GetTriggerConditionTypesAsync();
            _entityDescriptorModels = await _service.GetWorkflowEntityDescriptorModels();

            // Example: with a default id of 7, only descriptor 7 and any descriptor whose
            // NameDisplay is Student remain as choices.
            _entityDescriptorModels = _entityDescriptorModels.Where(x => { return x.Id == WorkflowEntityDescriptorIdDefault || x.NameDisplay == "Student"; }).ToList();
            // This is null if the default id is not among the loaded descriptors.
            _entitySelected = _entityDescriptorModels.FirstOrDefault(x => { return x.Id == WorkflowEntityDescriptorIdDefault; });
            _filter.WorkflowEntityDescriptorId = WorkflowEntityDescriptorIdDefault;
            // Fetching here needs _entitySelected to be non-null, so the default id must match a
            // loaded descriptor whenever _attributes was not supplied.
            if (_attributes == null)
            {
                _attributes = await _service.GetGenericAttributes(_entitySelected.TableName, _entitySelected.TableSchema);
            }

            // Starts a new filter with an empty value list, so HandleSubmitFilter on an untouched
            // form returns zero values.
            _filter.PropertyValues = new List<string>();
            isInitialized = true;
            StateHasChanged();
        }

        public bool IsFilterDetailsInitialized()
        {
            return isInitialized;
        }

        /// <summary>
        /// Loads a saved filter into the form and disables editing. It relies on
        /// _entityDescriptorModels, so it should run after FetchData has finished, which
        /// IsFilterDetailsInitialized reports.
        /// </summary>
        public async Task PassExistingFilter(GenericFilterModel filter)
        {
            _filter = filter;

            // Setting _entitySelected to the filter's own entity first means the entity handler
            // below sees no change and keeps the stored attribute and condition instead of
            // clearing them.
            _entitySelected = _entityDescriptorModels.FirstOrDefault(x => { return x.Id == _filter.WorkflowEntityDescriptorId; });
            isFormEnabled = false;

            // The order matters. The attribute list must be reloaded before the attribute can be
            // resolved, and the attribute must be resolved before the condition, because the value
            // setup switches on _attributeSelected.AttributeDataType.
            await HandleWorkflowEntityDescriptorChanged();
            await HandleAttributeSelected();
            HandleConditionSelected();

        }

        /// <summary>
        /// Resolves the entity from the bound id. If the entity changed, it wipes everything chosen
        /// downstream. It then reloads the attribute list for the current entity.
        /// </summary>
        public async Task HandleWorkflowEntityDescriptorChanged()
        {
            WorkflowEntityDescriptorModel previousEntity = _entitySelected;
            _entitySelected = _entityDescriptorModels.FirstOrDefault(x => { return x.Id == _filter.WorkflowEntityDescriptorId; });
            // Compares nullable ids, so going from no entity to no entity (null to null) counts as
            // unchanged, while going from entity 3 to entity 5 clears the attribute, condition and
            // typed values.
            if (previousEntity?.Id != _entitySelected?.Id)
            {
                _filter.AttributeName = null;
                _filter.AttributeDataType = null;
                _filter.AttributeNameDisplay = null;
                _filter.ConditionTypeId = 0;
                _attributeSelected = null;
                _availableConditionTypes = new List<ConditionTypeModel>();
                ClearDataForAttributeConditionSelected();
            }
            // Attributes are reloaded even when the entity did not change, which
            // PassExistingFilter relies on to fill _attributes.
            if (_entitySelected != null)
            {
                _attributes = await _service.GetGenericAttributes(_entitySelected.TableName, _entitySelected.TableSchema);
            }
            StateHasChanged();
        }

        /// <summary>
        /// Resolves the picked attribute, narrows the condition choices to its data type, loads FK
        /// or LIST options where needed, and discards any values entered for the previous
        /// attribute.
        /// </summary>
        public async Task HandleAttributeSelected()
        {

            string attributeName = _filter.AttributeName;
            // Picking the same attribute again returns early, so the entered values survive; this
            // also keeps a repeated OnChange from wiping them.
            if (_attributeSelected != null && attributeName == _attributeSelected.AttributeName)
            {
                return;
            }
            _attributeSelected = _attributes.FirstOrDefault((WorkflowAttributeDescriptorModel a) => { return a.AttributeName == attributeName; });
            // An unknown or cleared attribute name leaves no conditions to choose and no values.
            if (_attributeSelected == null)
            {
                _availableConditionTypes = new List<ConditionTypeModel>();
                ClearDataForAttributeConditionSelected();
                StateHasChanged();
                return;
            }
            // This is a substring match on the data type: a condition type whose AttributeType is
            // DATE_TIME is also offered for DATE_TIME_OFFSET, and one for FK is also offered for
            // FK_INST and FK_TENANT.
            _availableConditionTypes = _conditionTypes.Where(c => { return _attributeSelected.AttributeDataType.Contains(c.AttributeType); }).ToList();
            _filter.AttributeName = attributeName;
            _filter.AttributeDataType = _attributeSelected.AttributeDataType;
            _filter.AttributeNameDisplay = _attributeSelected.AttributeNameDisplay;
            if (_attributeSelected.AttributeDataType == "FK" || _attributeSelected.AttributeDataType == "FK_INST" || _attributeSelected.AttributeDataType == "FK_TENANT")
            {

                // The FK option lookup is passed the target table, its schema and the FK variant.
                _availableFkTypes = await _service.GetGenericIdAndName(_attributeSelected.TableNameFk, _attributeSelected.TableSchemaFk, _attributeSelected.AttributeDataType);

            }
            if (_attributeSelected.AttributeDataType == "LIST")
            {

                _listAvailableValues = _listService.GetWorkflowListValues(_attributeSelected.AttributeName);

            }

            // ClearDataForAttributeConditionSelected also nulls _conditionTypeSelected, so the
            // value editors disappear until a condition is picked again.
            ClearDataForAttributeConditionSelected();
            StateHasChanged();

        }

        /// <summary>
        /// Appends one default entry for scalar types. LIST and the FK types have no case here
        /// because their multiselects start empty. It requires _attributeSelected to be set.
        /// </summary>
        public void SetUpPropertyValues()
        {
            switch (_attributeSelected.AttributeDataType)
            {
                case "BOOL":
                    _boolValues.Add(new BoolValue { Value = false });
                    break;
                case "NUMBER_INT":
                    _intValues.Add(new IntValue { Value = 0 });
                    break;
                case "NUMBER_DECIMAL":
                    _decimalValues.Add(new DecimalValue { Value = 0m });
                    break;
                case "STRING":
                    // Value is left unset, and HandleSubmitFilter turns a null string into an
                    // empty string, so an untouched text box still submits one value.
                    _stringValues.Add(new StringValue { });
                    break;
                case "DATE_TIME":
                    // New date entries start at the current UTC time, for both date types.
                    _dateValues.Add(new DateValue { Value = DateTime.UtcNow });
                    break;
                case "DATE_TIME_OFFSET":
                    _dateValues.Add(new DateValue { Value = DateTime.UtcNow });
                    break;

            }
            StateHasChanged();
        }

        /// <summary>
        /// Rebuilds the typed entry lists from the saved filter's string PropertyValues. It appends
        /// rather than replaces, so it relies on HandleConditionSelected having cleared the lists
        /// first.
        /// </summary>
        public void SetUpExistingPropertyValues()
        {
            switch (_attributeSelected.AttributeDataType)
            {
                case "BOOL":
                    // Parsing throws a FormatException for any stored string not in the expected
                    // form. int, decimal and DateTime parsing use the current culture, the same
                    // one their ToString calls in HandleSubmitFilter use.
                    _boolValues.AddRange(_filter.PropertyValues.Select(value => new BoolValue { Value = bool.Parse(value) }));
                    break;
                case "NUMBER_INT":
                    _intValues.AddRange(_filter.PropertyValues.Select(value => new IntValue { Value = int.Parse(value) }));
                    break;
                case "NUMBER_DECIMAL":
                    _decimalValues.AddRange(_filter.PropertyValues.Select(value => new DecimalValue { Value = decimal.Parse(value) }));
                    break;
                case "STRING":
                    _stringValues.AddRange(_filter.PropertyValues.Select(value => new StringValue { Value = value }));
                    break;
                case "DATE_TIME":
                    // Values written by DateTime.ToString() carry only whole seconds, so a time
                    // saved as 10:15:30.789 comes back as 10:15:30 with an unspecified Kind.
                    _dateValues.AddRange(_filter.PropertyValues.Select(value => new DateValue { Value = DateTime.Parse(value) }));
                    break;
                case "DATE_TIME_OFFSET":
                    _dateValues.AddRange(_filter.PropertyValues.Select(value => new DateValue { Value = DateTime.Parse(value) }));
                    break;
                case "LIST":
                    // LIST values are stored as option keys, so they are copied as is.
                    _listValues.AddRange(_filter.PropertyValues);
                    break;
                case "FK":
                    // FK values are stored as id strings and parsed back to ints for the
                    // multiselect.
                    _fkValues.AddRange(_filter.PropertyValues.Select(value => int.Parse(value)));
                    break;
                case "FK_INST":
                    _fkValues.AddRange(_filter.PropertyValues.Select(value => int.Parse(value)));
                    break;
                case "FK_TENANT":
                    _fkValues.AddRange(_filter.PropertyValues.Select(value => int.Parse(value)));
                    break;

            }
            StateHasChanged();
        }

        /// <summary>
        /// Removes entry i from the scalar list of the current data type. It is reached only from
        /// the trash buttons, which exist only for rows in those lists.
        /// </summary>
        public void RemovePropertyValues(int i)
        {
            switch (_attributeSelected.AttributeDataType)
            {
                case "BOOL":
                    _boolValues.RemoveAt(i);
                    break;
                case "NUMBER_INT":
                    _intValues.RemoveAt(i);
                    break;
                case "NUMBER_DECIMAL":
                    _decimalValues.RemoveAt(i);
                    break;
                case "STRING":
                    _stringValues.RemoveAt(i);
                    break;
                case "DATE_TIME":
                    _dateValues.RemoveAt(i);
                    break;
                case "DATE_TIME_OFFSET":
                    _dateValues.RemoveAt(i);
                    break;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Replaces each list with a new one instead of clearing it, so a list already handed to
        /// _filter.PropertyValues (as LIST does on submit) is left untouched.
        /// </summary>
        public void ClearDataForAttributeConditionSelected()
        {
            _conditionTypeSelected = null;
            _intValues = new List<IntValue>();
            _boolValues = new List<BoolValue>();
            _stringValues = new List<StringValue>();
            _decimalValues = new List<DecimalValue>();
            _dateValues = new List<DateValue>();
            _fkValues = new List<int>();
            _listValues = new List<string>();
        }

        /// <summary>
        /// Resolves the picked condition and prepares the value entries. A new filter gets one
        /// blank entry, while a saved filter reloads its stored values.
        /// </summary>
        public void HandleConditionSelected()
        {
            // Re-selecting the current condition returns early so the entered values are kept.
            if (_conditionTypeSelected != null && _filter.ConditionTypeId == _conditionTypeSelected.Id)
            {
                return;
            }
            ClearDataForAttributeConditionSelected();
            // An Id of 0 marks a filter that has not been saved; PassExistingFilter uses this
            // branch to load stored values.
            if (_filter.Id == 0)
            {
                SetUpPropertyValues();
            }
            else
            {
                SetUpExistingPropertyValues();
            }
            // This is resolved last, after the lists are built, because BuildPropertyValues
            // renders nothing while it is null.
            _conditionTypeSelected = _availableConditionTypes.FirstOrDefault(c => { return c.Id == _filter.ConditionTypeId; });
            StateHasChanged();
        }
        public void ClearData()
        {

        }

        /// <summary>
        /// Converts the typed entry lists of the current data type into _filter.PropertyValues,
        /// adds the FK table and display names where relevant, and marks the filter complete when
        /// every part is present.
        /// </summary>
        public GenericFilterModel HandleSubmitFilter()
        {
            // With no attribute resolved there is nothing to convert, so the filter is returned as
            // is, with IsComplete untouched.
            if (_filter.AttributeDataType == null)
            {
                return _filter;
            }

            switch (_filter.AttributeDataType)
            {
                case "BOOL":
                    // bool.ToString produces True or False, which bool.Parse in
                    // SetUpExistingPropertyValues reads back.
                    _filter.PropertyValues = _boolValues.Select(b => b.Value.ToString()).ToList();
                    break;
                case "NUMBER_INT":
                    _filter.PropertyValues = _intValues.Select(b => b.Value.ToString()).ToList();
                    break;
                case "NUMBER_DECIMAL":
                    _filter.PropertyValues = _decimalValues.Select(b => b.Value.ToString()).ToList();
                    break;
                case "STRING":
                    // A blank text entry becomes an empty string, so one untouched text box gives
                    // a list of one value and can still make the filter complete.
                    _filter.PropertyValues = _stringValues.Select(b => b.Value ?? string.Empty).ToList();
                    break;
                case "DATE_TIME":
                    _filter.PropertyValues = _dateValues.Select(b => b.Value.ToString()).ToList();
                    break;
                case "DATE_TIME_OFFSET":
                    _filter.PropertyValues = _dateValues.Select(b => b.Value.ToString()).ToList();
                    break;
                case "LIST":
                    // Assigns the same list instance rather than a copy.
                    _filter.PropertyValues = _listValues;
                    break;
                case "FK":
                    _filter.PropertyValues = _fkValues.Select(b => b.ToString()).ToList();
                    _filter.TableNameFk = _attributeSelected.TableNameFk;
                    _filter.TableSchemaFk = _attributeSelected.TableSchemaFk;
                    // Keeps the display names of the chosen ids in option order, alongside the ids
                    // themselves. Example: options {1 Alpha, 2 Beta, 3 Gamma} with ids [3, 1]
                    // selected give the names [Alpha, Gamma].
                    _filter.PropertyValuesFkString = _availableFkTypes.Where(fk => _fkValues.Contains(fk.Id)).Select(fk => fk.Name).ToList();
                    break;
                case "FK_INST":
                    _filter.PropertyValues = _fkValues.Select(b => b.ToString()).ToList();
                    _filter.TableNameFk = _attributeSelected.TableNameFk;
                    _filter.TableSchemaFk = _attributeSelected.TableSchemaFk;
                    _filter.PropertyValuesFkString = _availableFkTypes.Where(fk => _fkValues.Contains(fk.Id)).Select(fk => fk.Name).ToList();
                    break;
                case "FK_TENANT":
                    _filter.PropertyValues = _fkValues.Select(b => b.ToString()).ToList();
                    _filter.TableNameFk = _attributeSelected.TableNameFk;
                    _filter.TableSchemaFk = _attributeSelected.TableSchemaFk;
                    _filter.PropertyValuesFkString = _availableFkTypes.Where(fk => _fkValues.Contains(fk.Id)).Select(fk => fk.Name).ToList();
                    break;


            }
            // All four must hold. For example, an INT filter with a condition and one entry of 0
            // becomes complete, while an FK filter with nothing selected does not. This code only
            // ever sets the flag to true.
            if (_filter.AttributeName != null && _filter.ConditionTypeId != 0 && _filter.AttributeDataType != null && _filter.PropertyValues.Count() != 0)
            {
                _filter.IsComplete = true;
            }

            return _filter;
        }

        /// <summary>
        /// Re-enables the form and discards the filter, the condition options and every typed
        /// value.
        /// </summary>
        public void HandleResetFilter()
        {
            isFormEnabled = true;
            _filter = new GenericFilterModel();
            // Leaves _attributeSelected as an empty model rather than null. Unlike FetchData, it
            // also does not put the default entity id back into the new filter.
            _attributeSelected = new WorkflowAttributeDescriptorModel();
            _availableConditionTypes = new List<ConditionTypeModel>();
            ClearDataForAttributeConditionSelected();
            StateHasChanged();
        }

    }
}
