/*
 * Edits one custom field definition in a Telerik form and saves it through the definitions
 * service. OnInitializedAsync loads the institution list, the user profile and the definition for
 * id, then reshapes the stored data into editor state: institutions become switch rows, a range
 * validation text is split into a minimum and a maximum, and each module's two visibility flags
 * become one access level. BuildRenderTree and its helper methods draw the form from that state,
 * and the editors write straight back into _entity. On valid submit, SaveItem folds the editor
 * state back into the stored shape, sets a fixed length for some field types, saves, and navigates
 * up one level when the response is accepted. Cancel and Close navigate up without saving.
 */
using WelreVio.Sis.Communication.Components.DataEntityCustomFieldDefinitions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.ViewModels;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using IInstitutionsService = WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IInstitutionsService;

namespace WelreVio.Sis.Communication.Components.DataEntityCustomFieldDefinitions
{
    /// <summary>
    /// Builds its UI in code with RenderTreeBuilder calls instead of Razor markup. Each Open call
    /// must be matched by a Close call of the same kind. The sequence numbers are fixed literals
    /// that Blazor uses to diff one render against the next.
    /// </summary>
    public class DataEntityCustomFieldDefinitionDetails : ComponentBase
    {
      #region Parameters
        /// <summary>
        /// The object identifier.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        /// <summary>
        /// The notification component used to publish messages to the user.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        /// <summary>
        /// The read-only mode indicator.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }
      #endregion


      #region Properties
        /// <summary>
        /// Starts as an empty model so that the first render, which Blazor runs before
        /// OnInitializedAsync finishes its awaits, has something to bind. It is then replaced by
        /// the loaded definition. Every editor, both grids and SaveItem read and write this one
        /// instance.
        /// </summary>
        DataEntityCustomFieldDefinitionEditModel _entity { get; set; } = 
                       new DataEntityCustomFieldDefinitionEditModel();

        int _detailId { get; set; }

        bool _userIsAdmin { get; set; }
        bool _showItemDetail { get; set; }
        int _selectedDetailId { get; set; }
        /// <summary>
        /// The initial instance is overwritten by the component reference that BuildRenderTree
        /// captures once the form has rendered.
        /// </summary>
        TelerikForm _form { get; set; } = new TelerikForm();

        List<SelectOptionModel> entityList { get; set; } = new List<SelectOptionModel>();
        /// <summary>
        /// These option lists stay empty until OnInitializedAsync fills them, so radio groups drawn
        /// on the first render show no choices until a later render.
        /// </summary>
        List<SelectOptionModel> fieldTypeList { get; set; } = new List<SelectOptionModel>();
        List<SelectOptionModel> validationTypeList { get; set; } = new List<SelectOptionModel>();
        /// <summary>
        /// Bound by Id to each module row's AccessLevel, so its Ids must stay 0, 1 and 2 to match
        /// the mapping in OnInitializedAsync and SaveItem.
        /// </summary>
        List<SelectOptionModel> accessLevels { get; set; } = new List<SelectOptionModel>();

        [Inject] private IInstitutionsService _institutionService { get; set; }
        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private System.Net.Http.IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IDataEntityCustomFieldDefinitionsService _dataentitycustomfielddefinitionService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
      #endregion

      #region Rendering
        /// <summary>
        /// Wraps everything in a padded div. The form sits inside a fieldset whose disabled state
        /// follows isReadonly, and a Close button below the fieldset appears only in read-only
        /// mode.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenElement(2, "fieldset");
            // Blazor leaves out a boolean attribute when its value is false and renders it when
            // true. In read-only mode the browser therefore disables every native input inside the
            // fieldset.
            builder.AddAttribute(3, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(4);
            builder.AddAttribute(5, "Model", _entity);
            builder.AddAttribute(6, "Columns", 1);
            builder.AddAttribute(7, "ColumnSpacing", "20px");
            // OnValidSubmit fires only after the DataAnnotationsValidator below reports no errors,
            // so SaveItem never runs with a model that fails its annotations.
            builder.AddAttribute(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(9, "FormValidation", new RenderFragment(validation =>
            {
                // DataAnnotationsValidator checks _entity against its data annotation attributes,
                // and the validation summary beside it lists the failing messages.
                validation.OpenComponent<DataAnnotationsValidator>(10);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(12);
                validation.CloseComponent();
            }));
            // The form items are built in BuildFormItems and its three group builders. Their
            // sequence numbers come from the range between the validation fragment and the buttons
            // fragment.
            builder.AddAttribute(13, "FormItems", new RenderFragment(BuildFormItems));
            builder.AddAttribute(189, "FormButtons", new RenderFragment(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(190);
                buttons.AddAttribute(191, "isReadonly", isReadonly);
                // Cancel calls OnClear, so it leaves the page without saving the edits held in
                // _entity.
                buttons.AddAttribute(192, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            // After each render, the placeholder in _form is replaced with the rendered
            // TelerikForm instance.
            builder.AddComponentReferenceCapture(193, value => _form = (TelerikForm)value);
            builder.CloseComponent();

            builder.CloseElement();

            // Drawn outside the fieldset so its disabled attribute does not reach this button. It
            // gives the read-only view the same exit as Cancel.
            if (isReadonly)
            {
                builder.OpenElement(194, "div");
                builder.AddAttribute(195, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(196);
                builder.AddAttribute(197, "ButtonType", ButtonType.Button);
                builder.AddAttribute(198, "Icon", FontIcon.Cancel);
                builder.AddAttribute(199, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(200, "ChildContent", new RenderFragment(content =>
                {
                    content.AddContent(201, _loc["CLOSE"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Splits the form into three labelled groups: the definition itself in two columns, the
        /// validation inputs in three columns, and the module and institution grids in two columns.
        /// </summary>
        private void BuildFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(14);
            builder.AddAttribute(15, "Columns", 2);
            builder.AddAttribute(16, "ColumnSpacing", "20px");
            builder.AddAttribute(17, "LabelText", _loc["CUSTOM_FIELD_DEFINITION"].Value);
            builder.AddAttribute(18, "ChildContent", new RenderFragment(BuildDefinitionItems));
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(82);
            builder.AddAttribute(83, "Columns", 3);
            builder.AddAttribute(84, "ColumnSpacing", "18px");
            builder.AddAttribute(85, "LabelText", _loc["VALIDATION_DETAILS"].Value);
            builder.AddAttribute(86, "ChildContent", new RenderFragment(BuildValidationItems));
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(126);
            builder.AddAttribute(127, "Columns", 2);
            builder.AddAttribute(128, "ColumnSpacing", "18px");
            builder.AddAttribute(129, "LabelText", _loc["APPLICATION_MODULES_INSTITUTIONS"].Value);
            builder.AddAttribute(130, "ChildContent", new RenderFragment(BuildModuleAndInstitutionItems));
            builder.CloseComponent();
        }

        /// <summary>
        /// Most items bind to _entity by field name through the form's model. The field type and
        /// validation type items use templates with radio groups instead, so the choice is limited
        /// to the codes in fieldTypeList and validationTypeList.
        /// </summary>
        private void BuildDefinitionItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(19);
            builder.AddAttribute(20, "Enabled", true);
            builder.AddAttribute(21, "Field", "Name");
            builder.AddAttribute(22, "LabelText", _loc["NAME"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(24);
            builder.AddAttribute(25, "Field", "Description");
            builder.AddAttribute(26, "LabelText", _loc["DESCRIPTION"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(28);
            builder.AddAttribute(29, "Field", "DisplayOrder");
            builder.AddAttribute(30, "LabelText", _loc["DISPLAY_ORDER"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(32);
            builder.AddAttribute(33, "Field", "FieldType");
            builder.AddAttribute(34, "LabelText", _loc["FIELD_TYPE"].Value);
            builder.AddAttribute(35, "Template", new RenderFragment(template =>
            {
                // A Template replaces the FormItem's default label and editor, so the label is
                // drawn here by hand.
                template.OpenElement(36, "label");
                template.AddContent(37, _loc["FIELD_TYPE"].Value);
                template.CloseElement();

                // Binds the selected option's Code into _entity.FieldType. A change rerenders the
                // form, which toggles the Enabled state of the length and decimals items below.
                template.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(39);
                template.AddAttribute(40, "Layout", RadioGroupLayout.Horizontal);
                template.AddAttribute(41, "Data", fieldTypeList);
                template.AddAttribute(42, "TextField", "Name");
                template.AddAttribute(43, "ValueField", "Code");
                template.AddAttribute(44, "Value", _entity.FieldType);
                template.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.FieldType = value));
                // Value, ValueChanged and ValueExpression together are the manual form of two-way
                // binding. The expression tells the edit context which field the value belongs to,
                // so validation messages are tied to that field.
                template.AddAttribute(46, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _entity.FieldType));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(48);
            // The length editor is active only for strings. The other types get a fixed length
            // when saved.
            builder.AddAttribute(49, "Enabled", _entity.FieldType == "String");
            builder.AddAttribute(50, "Field", "FieldLength");
            builder.AddAttribute(51, "LabelText", _loc["FIELD_LENGTH"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(53);
            // The decimals editor is active only for "Decimal". For other types any value already
            // in the model stays there, since SaveItem does not touch Decimals.
            builder.AddAttribute(54, "Enabled", _entity.FieldType == "Decimal");
            builder.AddAttribute(55, "Field", "Decimals");
            builder.AddAttribute(56, "LabelText", _loc["DECIMALS"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(58);
            builder.AddAttribute(59, "Field", "HelpText");
            builder.AddAttribute(60, "LabelText", _loc["HELP_TEXT"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(62);
            builder.AddAttribute(63, "Field", "ValidationType");
            builder.AddAttribute(64, "LabelText", _loc["VALIDATION_TYPE"].Value);
            builder.AddAttribute(65, "Template", new RenderFragment(template =>
            {
                template.OpenElement(66, "label");
                template.AddContent(67, _loc["VALIDATION_TYPE"].Value);
                template.CloseElement();

                template.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(69);
                template.AddAttribute(70, "Layout", RadioGroupLayout.Horizontal);
                template.AddAttribute(71, "Data", validationTypeList);
                template.AddAttribute(72, "TextField", "Name");
                template.AddAttribute(73, "ValueField", "Code");
                // Binds the chosen code, "N", "L" or "R", which decides in BuildValidationItems
                // which of the list and range inputs are enabled.
                template.AddAttribute(74, "Value", _entity.ValidationType);
                template.AddAttribute(75, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.ValidationType = value));
                template.AddAttribute(76, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _entity.ValidationType));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(78);
            builder.AddAttribute(79, "Field", "IsActive");
            builder.AddAttribute(80, "LabelText", _loc["IS_ACTIVE"].Value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each input is enabled by the current validation type: the value list for "L", the
        /// minimum and maximum for "R", and none of them for "N". Both each FormItem and its inner
        /// editor use the same condition.
        /// </summary>
        private void BuildValidationItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(87);
            builder.AddAttribute(88, "Enabled", _entity.ValidationType == "L");
            builder.AddAttribute(89, "Template", new RenderFragment(template =>
            {
                template.OpenElement(90, "label");
                template.AddContent(91, _loc["VALID_VALUES_LIST"].Value);
                template.CloseElement();

                template.OpenComponent<TelerikTextArea>(93);
                template.AddAttribute(94, "Enabled", _entity.ValidationType == "L");
                template.AddAttribute(95, "ResizeMode", TextAreaResizeMode.Both);
                // The list is kept as one text with one value per line. SaveItem passes it into
                // the stored ValidationText unchanged.
                template.AddAttribute(96, "Value", _entity.ValidationText);
                template.AddAttribute(97, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.ValidationText = value));
                template.AddAttribute(98, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _entity.ValidationText));
                template.CloseComponent();

                template.AddMarkupContent(100, "<div><small>Enter valid values separated by a new line.</small></div>");
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(102);
            builder.AddAttribute(103, "Enabled", _entity.ValidationType == "R");
            builder.AddAttribute(104, "Template", new RenderFragment(template =>
            {
                template.OpenElement(105, "label");
                template.AddContent(106, _loc["VALID_MINIMUM_VALUE"].Value);
                template.CloseElement();

                template.OpenComponent<TelerikTextBox>(108);
                template.AddAttribute(109, "Enabled", _entity.ValidationType == "R");
                // ValidMin and ValidMax are plain strings, so no numeric check happens here.
                // SaveItem joins them with "::" into ValidationText.
                template.AddAttribute(110, "Value", _entity.ValidMin);
                template.AddAttribute(111, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.ValidMin = value));
                template.AddAttribute(112, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _entity.ValidMin));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(114);
            builder.AddAttribute(115, "Enabled", _entity.ValidationType == "R");
            builder.AddAttribute(116, "Template", new RenderFragment(template =>
            {
                template.OpenElement(117, "label");
                template.AddContent(118, _loc["VALID_MAXIMUM_VALUE"].Value);
                template.CloseElement();

                template.OpenComponent<TelerikTextBox>(120);
                template.AddAttribute(121, "Enabled", _entity.ValidationType == "R");
                template.AddAttribute(122, "Value", _entity.ValidMax);
                template.AddAttribute(123, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.ValidMax = value));
                template.AddAttribute(124, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _entity.ValidMax));
                template.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Both grids edit in the cell and have paging and sorting turned off, so all rows show in
        /// the order of the lists held in _entity.
        /// </summary>
        private void BuildModuleAndInstitutionItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(131);
            builder.AddAttribute(132, "Template", new RenderFragment(template =>
            {
                template.OpenComponent<TelerikGrid<DataEntityCustomFieldModuleModel>>(133);
                template.AddAttribute(134, "EditMode", GridEditMode.Incell);
                template.AddAttribute(135, "SelectionMode", GridSelectionMode.Single);
                template.AddAttribute(136, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateModuleItem));
                // Rows come straight from _entity.Modules, with AccessLevel already derived by
                // OnInitializedAsync.
                template.AddAttribute(137, "Data", _entity.Modules);
                template.AddAttribute(138, "Pageable", false);
                template.AddAttribute(139, "Sortable", false);
                template.AddAttribute(140, "GridColumns", new RenderFragment(columns =>
                {
                    columns.OpenComponent<GridColumn>(141);
                    columns.AddAttribute(142, "Editable", false);
                    columns.AddAttribute(143, "Field", "ModuleName");
                    columns.AddAttribute(144, "Title", _loc["MODULE_NAME"].Value);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(146);
                    columns.AddAttribute(147, "Field", "IsVisible");
                    columns.AddAttribute(148, "Title", _loc["ACCESS_LEVEL"].Value);
                    // The column is bound to IsVisible, but its template shows AccessLevel as a
                    // radio group. The grid hands the row over as object, so it is cast back to
                    // the module model before binding.
                    columns.AddAttribute(149, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as DataEntityCustomFieldModuleModel;
                        cell.OpenComponent<TelerikRadioGroup<SelectOptionModel, int>>(150);
                        cell.AddAttribute(151, "Layout", RadioGroupLayout.Horizontal);
                        cell.AddAttribute(152, "TextField", "Name");
                        cell.AddAttribute(153, "ValueField", "Id");
                        cell.AddAttribute(154, "Data", accessLevels);
                        cell.AddAttribute(155, "Value", item.AccessLevel);
                        // The choice is written directly onto the row in _entity.Modules, without
                        // waiting for the grid's OnUpdate.
                        cell.AddAttribute(156, "ValueChanged", EventCallback.Factory.Create<int>(this, value => item.AccessLevel = value));
                        cell.AddAttribute(157, "ValueExpression", (System.Linq.Expressions.Expression<Func<int>>)(() => item.AccessLevel));
                        cell.CloseComponent();
                    }));
                    columns.CloseComponent();
                }));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(159);
            builder.AddAttribute(160, "Template", new RenderFragment(template =>
            {
                // Rows come from _entity.Institutions, which OnInitializedAsync builds from the
                // full institution list, so every institution appears whether or not it is
                // selected.
                template.OpenComponent<TelerikGrid<InstitutionModel>>(161);
                template.AddAttribute(162, "EditMode", GridEditMode.Incell);
                template.AddAttribute(163, "SelectionMode", GridSelectionMode.Single);
                template.AddAttribute(164, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateInstitutionItem));
                template.AddAttribute(165, "Data", _entity.Institutions);
                template.AddAttribute(166, "Pageable", false);
                template.AddAttribute(167, "Sortable", false);
                template.AddAttribute(168, "GridColumns", new RenderFragment(columns =>
                {
                    columns.OpenComponent<GridColumn>(169);
                    columns.AddAttribute(170, "Editable", false);
                    columns.AddAttribute(171, "Field", "Name");
                    columns.AddAttribute(172, "Title", _loc["INSTITUTION_NAME"].Value);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(174);
                    columns.AddAttribute(175, "Field", "IsSelected");
                    columns.AddAttribute(176, "Title", _loc["USE_THIS_FIELD"].Value);
                    // Template and EditorTemplate draw the same switch, so the cell looks and
                    // behaves alike whether or not the grid has put it into edit mode. Both write
                    // IsSelected straight onto the row, and both are disabled in read-only mode.
                    columns.AddAttribute(177, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as InstitutionModel;
                        cell.OpenComponent<TelerikSwitch<bool>>(178);
                        cell.AddAttribute(179, "Enabled", !isReadonly);
                        cell.AddAttribute(180, "Value", item.IsSelected);
                        cell.AddAttribute(181, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => item.IsSelected = value));
                        cell.AddAttribute(182, "ValueExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => item.IsSelected));
                        cell.CloseComponent();
                    }));
                    columns.AddAttribute(183, "EditorTemplate", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as InstitutionModel;
                        cell.OpenComponent<TelerikSwitch<bool>>(184);
                        cell.AddAttribute(185, "Enabled", !isReadonly);
                        cell.AddAttribute(186, "Value", item.IsSelected);
                        cell.AddAttribute(187, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => item.IsSelected = value));
                        cell.AddAttribute(188, "ValueExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => item.IsSelected));
                        cell.CloseComponent();
                    }));
                    columns.CloseComponent();
                }));
                template.CloseComponent();
            }));
            builder.CloseComponent();
        }
      #endregion

      #region Event Callbacks
        /// <summary>
        /// Called by the Cancel and Close buttons. It only navigates, so changes made to _entity
        /// are not saved.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// On page load - initialize any variables used in the markup.
        /// </summary>
        /// <returns>
        /// A task to await for the async operation.
        /// </returns>
      protected async override Task OnInitializedAsync()
        {
            var institutions = await _institutionService.GetListAsync();

            //Security rules - used to disable/hide buttons
            var responseUserProfile = await _userProfileService.GetProfileAsync();
            _userIsAdmin            = responseUserProfile.IsSystemAdministrator;

            _entity = await _dataentitycustomfielddefinitionService.GetAsync(id);
            // For id 0 the entity name is preset to "Person", the only code offered in entityList.
            if (id == 0)
            {
                _entity.EntityName = "Person";
            }

            // Runs after _entity is assigned, because that assignment replaces the whole model,
            // including its Institutions list. One row is added per institution and starts
            // selected when its Id is in InstitutionIds. For example, with InstitutionIds [3] and
            // institutions 1 and 3, row 1 starts off and row 3 starts on.
            foreach (var item in institutions)
            {
                _entity.Institutions.Add(new InstitutionModel
                {
                    Name = item.Name, 
                    Id = item.Id, 
                    IsSelected = _entity.InstitutionIds.Any(w => w == item.Id)
                });
            }

            // The range inputs start empty for every validation type and are filled only for a
            // range whose text holds the "::" separator. For example, "5::10" gives minimum "5"
            // and maximum "10", while in "1::2::3" only the first two parts are used. A range text
            // without "::" leaves both inputs empty.
            _entity.ValidMin = "";
            _entity.ValidMax = "";
            if (_entity.ValidationType == "R" && _entity.ValidationText.Contains("::"))
            {
                var items = _entity.ValidationText.Split("::");
                _entity.ValidMin = items[0];
                _entity.ValidMax = items[1];
            }

            foreach(var item in _entity.Modules)
            {
                // Collapses the two flags into one level. IsReadonly takes precedence and gives 1
                // (display); otherwise IsVisible gives 2 (edit); neither gives 0 (none). SaveItem
                // reverses this mapping.
                item.AccessLevel = item.IsReadonly ? 1 : (item.IsVisible ? 2 : 0);
            }

            entityList = new List<SelectOptionModel>()
            {
                new SelectOptionModel { Code = "Person",   Name = _loc["PERSON"] }
            };

            accessLevels = new List<SelectOptionModel>()
            {
                new SelectOptionModel { Id = 0,   Name = _loc["NONE"]    },
                new SelectOptionModel { Id = 1,   Name = _loc["DISPLAY"] },
                new SelectOptionModel { Id = 2,   Name = _loc["EDIT"]    }
            };

            // These codes must match the literals compared in BuildDefinitionItems and in the
            // field length switch of SaveItem.
            fieldTypeList = new List<SelectOptionModel>()
            {
                new SelectOptionModel { Code = "String",  Name = _loc["STRING"] },
                new SelectOptionModel { Code = "Integer", Name = _loc["INTEGER"] },
                new SelectOptionModel { Code = "Boolean", Name = _loc["BOOLEAN"] },
                new SelectOptionModel { Code = "Decimal", Name = _loc["DECIMAL"] },
                new SelectOptionModel { Code = "Date",    Name = _loc["DATE"] }
            };

            // "N" means no validation, while "L" and "R" unlock the list and range inputs.
            validationTypeList = new List<SelectOptionModel>()
            {
                new SelectOptionModel { Code = "N", Name = _loc["NONE"] },
                new SelectOptionModel { Code = "L", Name = _loc["VALUE_LIST"] },
                new SelectOptionModel { Code = "R", Name = _loc["RANGE"] },
            };

      }

        /// <summary>
        /// Runs only on valid submit and reverses the conversions made in OnInitializedAsync before
        /// saving.
        /// </summary>
        private async Task SaveItem()
        {
            if(_entity.ValidationType == "R")
            {
                // For example, minimum "5" and maximum "10" give "5::10", and two empty inputs
                // give "::". Other validation types keep ValidationText as it is.
                _entity.ValidationText = _entity.ValidMin + "::" + _entity.ValidMax;
            }

            // Rebuilds the id list from the switch state, so an institution whose switch is off is
            // dropped from the saved definition.
            _entity.InstitutionIds = _entity.Institutions.Where(w => w.IsSelected).Select(s => s.Id).ToList();
            
            foreach(var item in _entity.Modules)
            {
                // Level 0 gives not visible and not read-only, 1 gives visible and read-only, and
                // 2 gives visible and not read-only. These writes overwrite whatever
                // UpdateModuleItem copied into the two flags.
                item.IsVisible = item.AccessLevel > 0;
                item.IsReadonly = item.AccessLevel == 1;
            }

            // The length is fixed here for some field types and overwrites any typed value. For
            // "String" the typed value is kept. The FieldLength editor is enabled only for "String".
            switch(_entity.FieldType)
            {
                case "Decimal":
                    case "Integer":
                    _entity.FieldLength = 9;
                    break;
                case "Boolean":
                    _entity.FieldLength = 1;
                    break; 
                case "Date":
                // "DateTime" is not offered in fieldTypeList, so this case applies only when a
                // loaded definition already carries that type.
                case "DateTime":
                    _entity.FieldLength = 12;
                    break;
            }


            var responseSave = await _dataentitycustomfielddefinitionService.SaveAsync(_entity);
            // IsOkResponse decides whether the save is accepted. Only then is the page left;
            // otherwise the form stays open with the user's edits.
            if (await notifier.IsOkResponse(responseSave))
            {                
                _navigationManager.NavigateUpOneLevel();
            }
        }

        /// <summary>
        /// Called by the module grid's OnUpdate with the edited row. It finds the matching row in
        /// _entity.Modules by ModuleId and copies both flags back. AccessLevel is not copied, since
        /// the radio group writes it onto the row directly.
        /// </summary>
        private void UpdateModuleItem(GridCommandEventArgs args)
        {
            var argItem = args.Item as DataEntityCustomFieldModuleModel;
            var item    = _entity.Modules.FirstOrDefault(w => w.ModuleId == argItem.ModuleId);

            item.IsVisible = argItem.IsVisible;
            item.IsReadonly = argItem.IsReadonly;
        }
      
      /// <summary>
      /// Called by the institution grid's OnUpdate. It finds the row by Id and copies IsSelected
      /// back, which is the same value the switch already writes onto the row.
      /// </summary>
      private void UpdateInstitutionItem(GridCommandEventArgs args)
      {
            var argItem = args.Item as InstitutionModel;
            var item = _entity.Institutions.FirstOrDefault(w => w.Id == argItem.Id);
            item.IsSelected = argItem.IsSelected;
        }

      #endregion
    }
  }
