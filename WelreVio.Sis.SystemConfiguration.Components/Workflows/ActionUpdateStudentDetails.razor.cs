/*
 * A Blazor form component that lets a user pick an attribute of the student entity descriptor and
 * set a new value for it, producing an ActionUpdateStudentModel for a workflow action. On
 * initialization, RefreshData loads the existing action when ActionId is nonzero, finds the entity
 * descriptor with Id 1 and loads its attributes, keeping only those named StatusId. It then calls
 * HandleAttributeSelected to prepare the editors. The render tree shows an attribute combo box
 * and, once a descriptor is matched, one editor chosen by AttributeDataType, each bound to its own
 * typed holder field. On a valid submit, HandleSubmitAction writes the active holder into
 * _entity.AttributeValue as a string and raises the created or the updated callback, depending on
 * ActionId.
 */
namespace WelreVio.Sis.SystemConfiguration.Components.Workflows
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
    using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Localization;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;

    public class ActionUpdateStudentDetails : ComponentBase
    {
        #region Dependencies
        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject]
        IWorkflowsService _service { get; set; }
        #endregion

        #region Properties
        [Parameter]
        public int WorkflowId { get; set; }

        [Parameter]
        public int ActionId { get; set; }

        /// <summary>
        /// Form model and the object passed to the callbacks; RefreshData replaces it only when the
        /// loaded action is an ActionUpdateStudentModel, otherwise the initial new instance stays.
        /// </summary>
        public ActionUpdateStudentModel _entity { get; set; } = new ActionUpdateStudentModel();
        /// <summary>
        /// Options for the FK editors, loaded only when an FK, FK_INST or FK_TENANT attribute is
        /// selected; at submit the chosen Id is looked up here to get its display name.
        /// </summary>
        public List<GenericTypeModel> _availableFkTypes { get; set; } = new List<GenericTypeModel>();

        /// <summary>
        /// Descriptor matching _entity.AttributeName; while it is null, RenderValueItem draws no
        /// value editor.
        /// </summary>
        public WorkflowAttributeDescriptorModel? _attributeSelected { get; set; }
        /// <summary>
        /// Null until the first RefreshData; because RefreshData loads only when this is null,
        /// later refreshes reuse the same filtered list.
        /// </summary>
        public List<WorkflowAttributeDescriptorModel>? _attributes { get; set; }

        /// <summary>
        /// One holder per editor type; only the holder matching the selected data type is shown and
        /// read at submit, and SetUpPropertyValues replaces all of them with new instances.
        /// </summary>
        public IntValue _intValue { get; set; } = new IntValue();
        public BoolValue _boolValue { get; set; } = new BoolValue();
        public StringValue _stringValue { get; set; } = new StringValue();
        public DecimalValue _decimalValue { get; set; } = new DecimalValue();
        public DateValue _dateValue { get; set; } = new DateValue();
        public DateTimeOffsetValue _dateTimeOffsetValue { get; set; } = new DateTimeOffsetValue();
        /// <summary>
        /// Id chosen from _availableFkTypes for the FK data types; 0 after a reset.
        /// </summary>
        public int _fkValue { get; set; }

        public List<WorkflowEntityDescriptorModel>? _entityDescriptorModels { get; set; } = new List<WorkflowEntityDescriptorModel>();
        public WorkflowEntityDescriptorModel? _studentEntityDescriptor { get; set; } = new WorkflowEntityDescriptorModel();
        /// <summary>
        /// Set by the reference capture in BuildRenderTree and used by HandleSubmitAction to
        /// validate.
        /// </summary>
        public TelerikForm _formRef { get; set; }
        /// <summary>
        /// Set to false at the start of RefreshData and to true once loading and attribute setup
        /// finish.
        /// </summary>
        public bool isInitialized { get; set; }
        #endregion

        #region Event Callbacks
        /// <summary>
        /// Raised with _entity on submit when ActionId is 0; OnActionModelUpdated is raised for any
        /// other ActionId.
        /// </summary>
        [Parameter]
        public EventCallback<ActionModel> OnActionModelCreated { get; set; }
        [Parameter]
        public EventCallback<ActionModel> OnActionModelUpdated { get; set; }
        #endregion

        #region Rendering
        /// <summary>
        /// Sequence numbers are fixed constants per position, as render-tree diffing relies on. The
        /// validation fragment adds DataAnnotationsValidator and ValidationSummary, so the model's
        /// data annotations are checked before OnValidSubmit runs HandleSubmitAction.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(0);
            builder.AddAttribute(1, "Model", _entity);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmitAction));
            builder.AddAttribute(3, "FormValidation", (RenderFragment)(validationBuilder =>
            {
                validationBuilder.OpenComponent<DataAnnotationsValidator>(0);
                validationBuilder.CloseComponent();
                validationBuilder.OpenComponent<ValidationSummary>(1);
                validationBuilder.CloseComponent();
            }));
            builder.AddAttribute(4, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddAttribute(5, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.AddComponentReferenceCapture(6, reference => _formRef = (TelerikForm)reference);
            builder.CloseComponent();
        }

        /// <summary>
        /// The second item may render nothing, as RenderValueItem returns early until an attribute
        /// is matched.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Template", (RenderFragment)RenderAttributeItem);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(2);
            builder.AddAttribute(3, "Template", (RenderFragment)RenderValueItem);
            builder.CloseComponent();
        }

        private void RenderAttributeItem(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "k-label k-form-label");
            builder.AddAttribute(2, "for", "entity");
            builder.AddContent(3, (string)_loc["UPDATE"]);
            builder.CloseElement();

            // Shows AttributeNameDisplay and binds AttributeName two-way to _entity.AttributeName.
            // OnChange calls HandleAttributeSelected(false), so a real change resets the editors
            // and clears AttributeValue. A repeated OnChange with the same name changes nothing,
            // because of the early return there.
            builder.OpenComponent<TelerikComboBox<WorkflowAttributeDescriptorModel, string>>(4);
            builder.AddAttribute(5, "Placeholder", (string)_loc["CLICK_HERE_TO_VIEW_OPTIONS"]);
            builder.AddAttribute(6, "Data", _attributes);
            builder.AddAttribute(7, "TextField", "AttributeNameDisplay");
            builder.AddAttribute(8, "ValueField", "AttributeName");
            builder.AddAttribute(9, "OnChange", EventCallback.Factory.Create<object>(this, () => HandleAttributeSelected(false)));
            builder.AddAttribute(10, "Id", "entity");
            builder.AddAttribute(11, "Value", _entity.AttributeName);
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.AttributeName = value));
            builder.AddAttribute(13, "ValueExpression", (Expression<Func<string>>)(() => _entity.AttributeName));
            builder.CloseComponent();
        }

        private void RenderValueItem(RenderTreeBuilder builder)
        {
            // No editor before a selection, or when the selected name matches none of the loaded
            // attributes.
            if (_entity.AttributeName == null || _attributeSelected == null)
            {
                return;
            }

            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "k-label k-form-label");
            builder.AddContent(2, (string)_loc["TO"]);
            builder.CloseElement();

            // The FK check is a separate if, not part of the chain below; the FK types match none
            // of the later branches, so at most one editor is rendered.
            if (_attributeSelected.AttributeDataType == "FK" || _attributeSelected.AttributeDataType == "FK_INST" || _attributeSelected.AttributeDataType == "FK_TENANT")
            {
                builder.OpenComponent<TelerikComboBox<GenericTypeModel, int>>(3);
                builder.AddAttribute(4, "Data", _availableFkTypes);
                builder.AddAttribute(5, "Placeholder", (string)_loc["CLICK_HERE_TO_VIEW_OPTIONS"]);
                builder.AddAttribute(6, "TextField", "Name");
                builder.AddAttribute(7, "ValueField", "Id");
                builder.AddAttribute(8, "Value", _fkValue);
                builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _fkValue = value));
                builder.AddAttribute(10, "ValueExpression", (Expression<Func<int>>)(() => _fkValue));
                builder.CloseComponent();
            }

            if (_attributeSelected.AttributeDataType == "NUMBER_INT")
            {
                builder.OpenComponent<TelerikNumericTextBox<int>>(11);
                builder.AddAttribute(12, "Value", _intValue.Value);
                builder.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _intValue.Value = value));
                builder.AddAttribute(14, "ValueExpression", (Expression<Func<int>>)(() => _intValue.Value));
                builder.CloseComponent();
            }
            else if (_attributeSelected.AttributeDataType == "BOOL")
            {
                builder.OpenComponent<TelerikSwitch<bool>>(15);
                builder.AddAttribute(16, "Value", _boolValue.Value);
                builder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _boolValue.Value = value));
                builder.AddAttribute(18, "ValueExpression", (Expression<Func<bool>>)(() => _boolValue.Value));
                builder.CloseComponent();
            }
            else if (_attributeSelected.AttributeDataType == "NUMBER_DECIMAL")
            {
                builder.OpenComponent<TelerikNumericTextBox<decimal>>(19);
                // Displays and edits the decimal to two places.
                builder.AddAttribute(20, "Decimals", 2);
                builder.AddAttribute(21, "Value", _decimalValue.Value);
                builder.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _decimalValue.Value = value));
                builder.AddAttribute(23, "ValueExpression", (Expression<Func<decimal>>)(() => _decimalValue.Value));
                builder.CloseComponent();
            }
            else if (_attributeSelected.AttributeDataType == "DATE_TIME")
            {
                builder.OpenComponent<TelerikDatePicker<DateTime>>(24);
                builder.AddAttribute(25, "Value", _dateValue.Value);
                builder.AddAttribute(26, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => _dateValue.Value = value));
                builder.AddAttribute(27, "ValueExpression", (Expression<Func<DateTime>>)(() => _dateValue.Value));
                builder.CloseComponent();
            }
            else if (_attributeSelected.AttributeDataType == "DATE_TIME_OFFSET")
            {
                builder.OpenComponent<TelerikDatePicker<DateTimeOffset>>(28);
                builder.AddAttribute(29, "Value", _dateTimeOffsetValue.Value);
                builder.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset>(this, value => _dateTimeOffsetValue.Value = value));
                builder.AddAttribute(31, "ValueExpression", (Expression<Func<DateTimeOffset>>)(() => _dateTimeOffsetValue.Value));
                builder.CloseComponent();
            }
            else if (_attributeSelected.AttributeDataType == "STRING")
            {
                builder.OpenComponent<TelerikTextArea>(32);
                builder.AddAttribute(33, "Value", _stringValue.Value);
                builder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _stringValue.Value = value));
                builder.AddAttribute(35, "ValueExpression", (Expression<Func<string>>)(() => _stringValue.Value));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// A submit button, so clicking it runs form validation and then OnValidSubmit; the label
        /// reads Save for a new action (ActionId 0) and Update otherwise.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddAttribute(1, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(2, "ThemeColor", "primary");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, (string)(ActionId == 0 ? _loc["Save"] : _loc["Update"]))));
            builder.CloseComponent();
        }
        #endregion

        #region Lifecycle Methods
        protected override async Task OnInitializedAsync()
        {
            // Passes true so that, for an existing action, the stored value is parsed into the
            // editors instead of being cleared.
            await RefreshData(true); base.OnInitialized();
        }

        /// <summary>
        /// The order matters: the action is loaded before HandleAttributeSelected, which reads
        /// _entity.AttributeName and, on first render, _entity.AttributeValue.
        /// </summary>
        public async Task RefreshData(bool isFirstRender = false)
        {
            isInitialized = false;

            // Get Entity if id is set
            if (ActionId != 0)
            {
                var entity = await _service.GetActionByIdAsync(WorkflowId, ActionId);
                if (entity is ActionUpdateStudentModel)
                {
                    _entity = entity as ActionUpdateStudentModel;
                }
            }

            // Get System Available Types
            var entityDescriptorModels = await _service.GetWorkflowEntityDescriptorModels();

            // Filter Workflow Entity Descriptor by Id
            _studentEntityDescriptor = entityDescriptorModels.FirstOrDefault(x => x.Id == 1);

            // Get Attributes and Filter
            if (_attributes == null)
            {
                // Attributes are taken from the table name and schema of the descriptor with Id 1.
                _attributes = await _service.GetGenericAttributes(_studentEntityDescriptor.TableName, _studentEntityDescriptor.TableSchema);
                // Keeps only attributes named StatusId, so the combo box offers nothing else.
                _attributes = _attributes.Where(x => x.AttributeName == "StatusId").ToList();
            }

            // On the first call _attributeSelected is still null, so the unchanged-name check
            // cannot return early and setup always runs.
            await HandleAttributeSelected(isFirstRender);

            isInitialized = true;
            StateHasChanged();
        }

        /// <summary>
        /// Syncs the descriptor, the editors and the FK option list with _entity.AttributeName. The
        /// name is read first and compared with the current descriptor.
        /// </summary>
        public async Task HandleAttributeSelected(bool isFirstRender = false)
        {
            var attributeName = _entity.AttributeName;

            // Same attribute as before: editors and AttributeValue are kept, for example when
            // OnChange fires for StatusId while StatusId is already selected.
            if (_attributeSelected != null && attributeName == _attributeSelected.AttributeName)
            {
                return;
            }

            // Editors are reset whenever the attribute has changed.
            SetUpPropertyValues();

            // Null when no loaded attribute has this name, for example when the name is null, and
            // then nothing further is set up.
            _attributeSelected = _attributes.FirstOrDefault(a => a.AttributeName == attributeName);
            if (_attributeSelected == null)
            {
                return;
            }

            if (_entity.Id != 0 && isFirstRender)
            {
                SetUpExistingPropertyValues();
            }
            else
            {
                _entity.AttributeValue = null;
            }

            // Copies the descriptor's name, data type and display name into the model, so the
            // callbacks receive them alongside the value.
            _entity.AttributeName = attributeName;
            _entity.AttributeDataType = _attributeSelected.AttributeDataType;
            _entity.AttributeNameDisplay = _attributeSelected.AttributeNameDisplay;
            if(_attributeSelected.AttributeDataType == "FK" || _attributeSelected.AttributeDataType == "FK_INST" || _attributeSelected.AttributeDataType == "FK_TENANT")
            {
                // Fetched from the FK table and schema each time an FK attribute becomes selected;
                // the previous list stays in place when a non-FK attribute is chosen.
                _availableFkTypes = await _service.GetGenericIdAndName(_attributeSelected.TableNameFk, _attributeSelected.TableSchemaFk, _attributeSelected.AttributeDataType);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Replaces every holder with a new instance: false, 0, 0, an empty string holder, the
        /// current UTC date and time, the current local offset time, and FK Id 0.
        /// </summary>
        public void SetUpPropertyValues()
        {
            _boolValue = new BoolValue()
            {
                Value = false,
            };
            _intValue = new IntValue()
            {
                Value = 0,
            };
            _decimalValue = new DecimalValue()
            {
                Value = 0,
            };
            _stringValue = new StringValue();

            _dateValue = new DateValue()
            {
                Value = DateTime.UtcNow,
            };
            _dateTimeOffsetValue = new DateTimeOffsetValue()
            {
                Value = DateTimeOffset.Now,
            };

            _fkValue = 0;

            StateHasChanged();
        }

        /// <summary>
        /// Turns the stored string back into the matching holder with the Parse methods, which
        /// throw on null or malformed text. An unlisted data type leaves the holders at their reset
        /// values. Values are written by ToString in HandleSubmitAction and read here by Parse,
        /// both using the current culture.
        /// </summary>
        public void SetUpExistingPropertyValues()
        {
            switch (_entity.AttributeDataType)
            {
                case "BOOL":
                    _boolValue = new BoolValue()
                    {
                        Value = bool.Parse(_entity.AttributeValue),
                    };
                    break;
                case "NUMBER_INT":
                    _intValue = new IntValue()
                    {
                        Value = int.Parse(_entity.AttributeValue),
                    };
                    break;
                case "NUMBER_DECIMAL":
                    _decimalValue = new DecimalValue()
                    {
                        Value = decimal.Parse(_entity.AttributeValue),
                    };
                    break;
                case "STRING":
                    // Strings are copied as stored, without parsing.
                    _stringValue = new StringValue()
                    {
                        Value = _entity.AttributeValue
                    };
                    break;
                case "DATE_TIME":
                    _dateValue = new DateValue()
                    {
                        Value = DateTime.Parse(_entity.AttributeValue),
                    };
                    break;
                case "DATE_TIME_OFFSET":
                    _dateTimeOffsetValue = new DateTimeOffsetValue()
                    {
                        Value = DateTimeOffset.Parse(_entity.AttributeValue),
                    };
                    break;
                case "FK":
                    // All three FK types store the selected Id as an integer string.
                    _fkValue = int.Parse(_entity.AttributeValue);
                    break;
                case "FK_INST":
                    _fkValue = int.Parse(_entity.AttributeValue);
                    break;
                case "FK_TENANT":
                    _fkValue = int.Parse(_entity.AttributeValue);
                    break;
            }

            StateHasChanged();
        }

        async Task HandleSubmitAction()
        {
            // Validate returns bool; through the null-conditional, validate is null rather than
            // false when no form reference was captured, so submission continues in that case.
            var validate = _formRef?.EditContext.Validate();

            if (validate == false)
            {
                return;
            }

            // Serializes only the holder for the selected type; for a type not listed,
            // AttributeValue keeps whatever it already held.
            switch (_attributeSelected.AttributeDataType)
            {
                case "BOOL":
                    // A bool becomes "True" or "False", which bool.Parse reads back.
                    _entity.AttributeValue = _boolValue.Value.ToString();
                    break;
                case "NUMBER_INT":
                    _entity.AttributeValue = _intValue.Value.ToString();
                    break;
                case "NUMBER_DECIMAL":
                    _entity.AttributeValue = _decimalValue.Value.ToString();
                    break;
                case "STRING":
                    _entity.AttributeValue = _stringValue.Value.ToString();
                    break;
                case "DATE_TIME":
                    // Formatted with the current culture's general pattern, the same culture
                    // DateTime.Parse uses when the action is reopened.
                    _entity.AttributeValue = _dateValue.Value.ToString();
                    break;
                case "DATE_TIME_OFFSET":
                    _entity.AttributeValue = _dateTimeOffsetValue.Value.ToString();
                    break;
                case "FK":
                    _entity.AttributeValue = _fkValue.ToString();
                    // Name of the chosen option, or null when no loaded option has that Id, for
                    // example when _fkValue is still 0 after a reset.
                    _entity.AttributeFkValueName = _availableFkTypes.FirstOrDefault(x => x.Id == _fkValue)?.Name;
                    break;
                case "FK_INST":
                    _entity.AttributeValue = _fkValue.ToString();
                    _entity.AttributeFkValueName = _availableFkTypes.FirstOrDefault(x => x.Id == _fkValue)?.Name;
                    break;
                case "FK_TENANT":
                    _entity.AttributeValue = _fkValue.ToString();
                    _entity.AttributeFkValueName = _availableFkTypes.FirstOrDefault(x => x.Id == _fkValue)?.Name;
                    break;
            }

            // ActionId 0 marks a new action; any other value is treated as an update of an
            // existing one.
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
    }
}
