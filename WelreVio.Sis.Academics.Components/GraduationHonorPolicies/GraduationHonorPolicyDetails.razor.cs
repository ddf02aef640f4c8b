/*
 * Renders and saves the edit form for one graduation honor policy and its table of rules, building
 * the whole Blazor UI by hand through RenderTreeBuilder calls. OnInitializedAsync either starts a
 * blank policy (id 0) or loads an existing one. Loaded rules are ordered by Sequence and each is
 * tagged with a ViewModelId from a running counter. It then fills the basis options and the
 * designation, degree and email-definition lookups used by the grid columns. Grid in-cell edits
 * are copied back onto the matching rule by ViewModelId, and new rules are appended with a
 * Sequence ten above the current highest. On a valid submit SaveItem calls update or add depending
 * on the policy Id, then either navigates up or shows the failing status code. The cascading
 * isReadonly flag disables the fieldset and the editors, hides the add-rule button and adds a
 * Close button.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net;
using Microsoft.AspNetCore.Components.Forms;

namespace WelreVio.Sis.Academics.Components.GraduationHonorPolicies
{
    /// <summary>
    /// Editor component for one policy and its rules; every field below is read during rendering,
    /// so lookups loaded in OnInitializedAsync appear once the component re-renders.
    /// </summary>
    public class GraduationHonorPolicyDetails : ComponentBase
    {
        /// <summary>
        /// Policy key from the caller; 0 makes OnInitializedAsync create a new policy instead of
        /// loading one.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        /// <summary>
        /// Supplied by an ancestor; SaveItem uses it to report success or the failing status code.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// When true the form becomes view-only: the fieldset is disabled, editors get Enabled
        /// false, the add-rule button is hidden and a Close button is rendered.
        /// </summary>
        [CascadingParameter]
        bool isReadonly { get; set; }

        [Inject]
        private IDegreesService _degreeService { get; set; }

        [Inject]
        private IDesignationsService _designationService { get; set; }

        [Inject]
        private IEmailDefinitionsService _emailDefinitionService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IGraduationHonorPoliciesService _graduationHonorPolicyService { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Model bound to the TelerikForm; OnInitializedAsync replaces this instance, and SaveItem
        /// sends it as it stands.
        /// </summary>
        private GraduationHonorPolicyEditModel _entity { get; set; } = new GraduationHonorPolicyEditModel();
        /// <summary>
        /// Running counter that hands out ViewModelId values to rules. Loaded rules take 0..n-1,
        /// and each added rule takes the next number, so three loaded rules get 0, 1 and 2 and the
        /// first added rule gets 3.
        /// </summary>
        private int _detailId { get; set; } = 0;
        /// <summary>
        /// Overwritten by the reference capture in BuildRenderTree once the real form component
        /// exists.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();

        /// <summary>
        /// Radio options for the Basis field, filled in OnInitializedAsync with the codes C, A and
        /// H.
        /// </summary>
        private List<SelectOptionModel> AcademicStandingBasisList { get; set; } = new List<SelectOptionModel>();
        /// <summary>
        /// Lookup lists used twice by the rules grid: to show a name for a stored Id in display
        /// cells, and as the data of the combo-box editors.
        /// </summary>
        private List<EmailDefinitionListModel> emailDefinitions { get; set; } = new List<EmailDefinitionListModel>();
        private List<DesignationModel> designations { get; set; } = new List<DesignationModel>();
        private List<DegreeListModel> degrees { get; set; } = new List<DegreeListModel>();

        /// <summary>
        /// Set by the reference capture in RenderRulesGrid; null until the grid has been rendered.
        /// </summary>
        private TelerikGrid<GraduationHonorPolicyRuleEditModel>? rulesGridRef { get; set; }

        /// <summary>
        /// Outer layout: a padded div holding a fieldset around the form, and in read-only mode a
        /// Close button after it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenElement(2, "fieldset");
            // Blazor leaves out a boolean attribute whose value is false, so the fieldset is
            // disabled only in read-only mode.
            builder.AddAttribute(3, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(4);
            builder.AddAttribute(5, "Model", (object)_entity);
            builder.AddAttribute(6, "Columns", 1);
            builder.AddAttribute(7, "ColumnSpacing", "20px");
            // The form raises OnValidSubmit only after DataAnnotations validation passes, so
            // SaveItem never runs with an invalid model.
            builder.AddAttribute(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(9, "FormValidation", (RenderFragment)RenderFormValidation);
            builder.AddAttribute(10, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddAttribute(11, "FormButtons", (RenderFragment)RenderFormButtons);
            // Captures the rendered TelerikForm instance into _form, replacing the placeholder
            // created at field initialisation.
            builder.AddComponentReferenceCapture(12, reference => _form = (TelerikForm)reference);
            builder.CloseComponent();
            builder.CloseElement();

            // The Close button is placed after the fieldset closes, so the disabled fieldset does
            // not also disable it.
            if (isReadonly)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(15);
                builder.AddAttribute(16, "ButtonType", ButtonType.Button);
                builder.AddAttribute(17, "Icon", (object)FontIcon.Cancel);
                builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CLOSE"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Validation content: DataAnnotationsValidator checks the model's attributes and the
        /// summary lists any errors.
        /// </summary>
        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(1);
            builder.CloseComponent();
        }

        /// <summary>
        /// Two form groups: the policy settings in two columns, then the rules grid.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddAttribute(1, "LabelText", _loc["GRADUATION_HONOR_POLICY_CONFIGURATION"].Value);
            builder.AddAttribute(2, "Columns", 2);
            builder.AddAttribute(3, "ColumnSpacing", "20px");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderPolicyConfigurationItems);
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(5);
            builder.AddAttribute(6, "LabelText", _loc["RULES"].Value);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderRulesItem);
            builder.CloseComponent();
        }

        /// <summary>
        /// Name and Code use editors the form generates from the field name; Basis and
        /// InstitutionGpaTypeId use custom templates; both hours fields share RenderHoursTemplate.
        /// </summary>
        private void RenderPolicyConfigurationItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Field", "Name");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(2);
            builder.AddAttribute(3, "Field", "Code");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(4);
            builder.AddAttribute(5, "Field", "Basis");
            builder.AddAttribute(6, "Template", (RenderFragment)RenderBasisTemplate);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(7);
            builder.AddAttribute(8, "Field", "MinimumInstitutionHours");
            builder.AddAttribute(9, "LabelText", _loc["MINIMUM_INSTITUTION_HOURS"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(10);
            builder.AddAttribute(11, "Field", "InstitutionGpaTypeId");
            builder.AddAttribute(12, "Template", (RenderFragment)RenderGpaTypeTemplate);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(13);
            builder.AddAttribute(14, "Field", "MinimumHoursCompleted");
            // Passes the current value, a setter and an expression for the same property, so the
            // numeric box can write back and validation can attach messages to the right field.
            builder.AddAttribute(15, "Template", (RenderFragment)(template => RenderHoursTemplate(template, "minhrs", "MINIMUM_HOURS", "MINIMUM_HOURS_COMPLETE_TO_INCLUDE_IN_EVAL",
                _entity.MinimumHoursCompleted, value => _entity.MinimumHoursCompleted = value, () => _entity.MinimumHoursCompleted)));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(16);
            builder.AddAttribute(17, "Field", "MaximumHoursCompleted");
            builder.AddAttribute(18, "Template", (RenderFragment)(template => RenderHoursTemplate(template, "maxhrs", "MAXIMUM_HOURS", "MAXIMUM_HOURS_COMPLETE_TO_INCLUDE_IN_EVAL",
                _entity.MaximumHoursCompleted, value => _entity.MaximumHoursCompleted = value, () => _entity.MaximumHoursCompleted)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Basis editor: a labelled horizontal radio group whose selected Code ("C", "A" or "H") is
        /// stored in _entity.Basis.
        /// </summary>
        private void RenderBasisTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", "basis");
            builder.AddAttribute(2, "class", "k-label k-form-label");
            // The trailing asterisk after the localized label marks the field as required.
            builder.AddContent(3, $"{_loc["BASIS"]}*");
            builder.CloseElement();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "k-form-field-wrap");
            builder.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(6);
            builder.AddAttribute(7, "Id", "basis");
            builder.AddAttribute(8, "Data", AcademicStandingBasisList);
            builder.AddAttribute(9, "Layout", RadioGroupLayout.Horizontal);
            builder.AddAttribute(10, "ValueField", "Code");
            builder.AddAttribute(11, "TextField", "Name");
            builder.AddAttribute(12, "Enabled", !isReadonly);
            builder.AddAttribute(13, "Value", _entity.Basis);
            // The setter writes straight into the model, and ValueExpression ties the control to
            // the Basis property for validation.
            builder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.Basis = value));
            builder.AddAttribute(15, "ValueExpression", (Expression<Func<string>>)(() => _entity.Basis));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// GPA type editor: a label plus GpaTypeRequiredComboBox, whose selection goes to
        /// HandleGpaTypeDropDownChange rather than a two-way binding.
        /// </summary>
        private void RenderGpaTypeTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", "gpaTypeId");
            builder.AddAttribute(2, "class", "k-label k-form-label");
            builder.AddContent(3, $"{_loc["INSTITUTION_GPA_TYPE"]}*");
            builder.CloseElement();

            builder.OpenComponent<GpaTypeRequiredComboBox>(4);
            builder.AddAttribute(5, "Id", "gpaTypeId");
            builder.AddAttribute(6, "SelectedValue", _entity.InstitutionGpaTypeId);
            builder.AddAttribute(7, "SelectedItemChanged", EventCallback.Factory.Create<GpaTypeListModel>(this, HandleGpaTypeDropDownChange));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared template for the minimum and maximum hours fields. inputId links the label to the
        /// input, labelKey and hintKey are localization keys, and the three delegates supply, set
        /// and identify the model property.
        /// </summary>
        private void RenderHoursTemplate(RenderTreeBuilder builder, string inputId, string labelKey, string hintKey,
            decimal? value, Action<decimal?> setValue, Expression<Func<decimal?>> valueExpression)
        {
            // Upper limit passed to the numeric box as its Max.
            int maxHours = 5000;

            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", inputId);
            builder.AddAttribute(2, "class", "k-label k-form-label");
            builder.AddContent(3, $"{_loc[labelKey]}");
            builder.CloseElement();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "k-form-field-wrap");
            builder.OpenComponent<TelerikNumericTextBox<decimal?>>(6);
            builder.AddAttribute(7, "Id", inputId);
            // Max is cast to decimal? to match the TelerikNumericTextBox<decimal?> parameter type.
            builder.AddAttribute(8, "Max", (decimal?)maxHours);
            builder.AddAttribute(9, "Enabled", !isReadonly);
            builder.AddAttribute(10, "Value", value);
            builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, setValue));
            builder.AddAttribute(12, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();

            // Renders the localized hint text in small type under the input.
            builder.OpenElement(13, "div");
            builder.OpenElement(14, "small");
            builder.AddContent(15, _loc[hintKey].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps the rules grid in a template FormItem so it sits inside the form group without
        /// being bound to one model field.
        /// </summary>
        private void RenderRulesItem(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Template", (RenderFragment)RenderRulesGrid);
            builder.CloseComponent();
        }

        /// <summary>
        /// Rules grid bound to _entity.Rules with in-cell editing; each committed cell edit raises
        /// OnUpdate, handled by UpdateDetailItem.
        /// </summary>
        private void RenderRulesGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<GraduationHonorPolicyRuleEditModel>>(0);
            // Data reads _entity.Rules on each render, so replacing the list in HandleAddNewClick
            // hands the grid a new reference.
            builder.AddAttribute(1, "Data", _entity.Rules);
            builder.AddAttribute(2, "Resizable", true);
            builder.AddAttribute(3, "Sortable", true);
            builder.AddAttribute(4, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(5, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddAttribute(6, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDetailItem));
            builder.AddAttribute(7, "EditMode", GridEditMode.Incell);
            builder.AddAttribute(8, "GridExport", (RenderFragment)RenderGridExport);
            builder.AddAttribute(9, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
            builder.AddAttribute(10, "GridColumns", (RenderFragment)RenderGridColumns);
            // Keeps a handle to the grid so OnInitializedAsync can auto-fit its columns.
            builder.AddComponentReferenceCapture(11, reference => rulesGridRef = (TelerikGrid<GraduationHonorPolicyRuleEditModel>)reference);
            builder.CloseComponent();
        }

        /// <summary>
        /// Excel export for the toolbar's ExcelExport command; AllPages exports every row, not just
        /// the current page.
        /// </summary>
        private void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddAttribute(1, "FileName", "AcademicStanding-rules-export");
            builder.AddAttribute(2, "AllPages", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Toolbar: the add button only when editable, a spacer, then the Excel export button and
        /// the search box.
        /// </summary>
        private void RenderGridToolBar(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(0);
                builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
                builder.AddAttribute(2, "Icon", (object)FontIcon.Plus);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["ADDNEW"].Value)));
                builder.CloseComponent();
            }

            // The Kendo toolbar spacer pushes the controls after it to the right.
            builder.AddMarkupContent(4, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<GridCommandButton>(5);
            // The built-in ExcelExport command runs the GridExcelExport set up in
            // RenderGridExport.
            builder.AddAttribute(6, "Command", "ExcelExport");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "i");
                content.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(2, "style", "color: green;");
                content.AddAttribute(3, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(8);
            builder.CloseComponent();
        }

        /// <summary>
        /// Two header groups, each with its own sub-columns: the evaluation criteria and the action
        /// taken when a rule is met.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Center);
            builder.AddAttribute(2, "Title", _loc["PROGRESS_EVALUATION"].Value);
            builder.AddAttribute(3, "Columns", (RenderFragment)RenderProgressEvaluationColumns);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(4);
            builder.AddAttribute(5, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Center);
            builder.AddAttribute(6, "Title", _loc["ACTION_WHEN_RULE_MET"].Value);
            builder.AddAttribute(7, "Columns", (RenderFragment)RenderRuleMetColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Sequence numbers step by 10 because RenderSimpleColumn uses sequence, sequence + 1 and
        /// sequence + 2, so the blocks 0–2, 10–12 and so on never overlap.
        /// </summary>
        private void RenderProgressEvaluationColumns(RenderTreeBuilder builder)
        {
            RenderSimpleColumn(builder, 0, "Sequence", "ORDER");
            RenderSimpleColumn(builder, 10, "LowHours", "LOW_HOURS");
            RenderSimpleColumn(builder, 20, "HighHours", "HIGH_HOURS");
            RenderSimpleColumn(builder, 30, "MinimumGpa", "MINIMUM_GPA");
            RenderSimpleColumn(builder, 40, "MaximumGpa", "MAXIMUM_GPA");
        }

        /// <summary>
        /// Plain bound column with a localized title; the caller must leave room for three sequence
        /// numbers starting at sequence.
        /// </summary>
        private void RenderSimpleColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey)
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddAttribute(sequence + 1, "Field", field);
            builder.AddAttribute(sequence + 2, "Title", _loc[titleKey].Value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Three lookup columns plus Comment. Display cells find the name by matching the stored Id
        /// in the lookup list and show nothing when there is no match. Editor cells render a combo
        /// box over the same list.
        /// </summary>
        private void RenderRuleMetColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "DesignationId");
            builder.AddAttribute(2, "Title", _loc["DESIGNATION"].Value);
            builder.AddAttribute(3, "Template", (RenderFragment<object>)(context => template =>
            {
                var rule = context as GraduationHonorPolicyRuleEditModel;
                // Uses the filtered designations list, so a stored designation that is not a
                // graduation-honors designation shows as empty.
                var designation = designations.FirstOrDefault(w => w.Id == rule.DesignationId);
                template.OpenElement(0, "span");
                template.AddContent(1, designation?.Name);
                template.CloseElement();
            }));
            builder.AddAttribute(4, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var rule = context as GraduationHonorPolicyRuleEditModel;
                // The setter writes into the grid's edit item; UpdateDetailItem later copies that
                // value onto the matching rule.
                RenderLookupComboBox(editor, designations, rule.DesignationId, value => rule.DesignationId = value, () => rule.DesignationId);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(5);
            builder.AddAttribute(6, "Field", "DegreeId");
            builder.AddAttribute(7, "Title", _loc["DEGREE"].Value);
            builder.AddAttribute(8, "Template", (RenderFragment<object>)(context => template =>
            {
                var rule = context as GraduationHonorPolicyRuleEditModel;
                var degree = degrees.FirstOrDefault(w => w.Id == rule.DegreeId);
                template.OpenElement(0, "span");
                template.AddContent(1, degree?.Name);
                template.CloseElement();
            }));
            builder.AddAttribute(9, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var rule = context as GraduationHonorPolicyRuleEditModel;
                RenderLookupComboBox(editor, degrees, rule.DegreeId, value => rule.DegreeId = value, () => rule.DegreeId);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(10);
            builder.AddAttribute(11, "Field", "RuleMetNotificationTemplateId");
            builder.AddAttribute(12, "Title", _loc["NOTIFICATION"].Value);
            builder.AddAttribute(13, "Template", (RenderFragment<object>)(context => template =>
            {
                var rule = context as GraduationHonorPolicyRuleEditModel;
                var emailDefinition = emailDefinitions.FirstOrDefault(w => w.Id == rule.RuleMetNotificationTemplateId);
                template.OpenElement(0, "span");
                template.AddContent(1, emailDefinition?.Name);
                template.CloseElement();
            }));
            builder.AddAttribute(14, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var rule = context as GraduationHonorPolicyRuleEditModel;
                RenderLookupComboBox(editor, emailDefinitions, rule.RuleMetNotificationTemplateId, value => rule.RuleMetNotificationTemplateId = value, () => rule.RuleMetNotificationTemplateId);
            }));
            builder.CloseComponent();

            // Comment starts at 20 because the lookup columns above use 0–14; it takes 20, 21 and
            // 22.
            RenderSimpleColumn(builder, 20, "Comment", "COMMENT");
        }

        /// <summary>
        /// Generic combo box over a lookup list. TextField "Name" and ValueField "Id" require every
        /// TItem to expose those properties, and the value is a nullable int so the selection can
        /// be cleared.
        /// </summary>
        private void RenderLookupComboBox<TItem>(RenderTreeBuilder builder, List<TItem> data, int? value, Action<int?> setValue, Expression<Func<int?>> valueExpression)
        {
            builder.OpenComponent<TelerikComboBox<TItem, int?>>(0);
            builder.AddAttribute(1, "Data", data);
            builder.AddAttribute(2, "TextField", "Name");
            builder.AddAttribute(3, "ValueField", "Id");
            builder.AddAttribute(4, "Width", "100%");
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<int?>(this, setValue));
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared Save/Cancel buttons; read-only mode is passed through, and cancel goes to
        /// OnClear.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(0);
            builder.AddAttribute(1, "isReadonly", isReadonly);
            builder.AddAttribute(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.CloseComponent();
        }

        /// <summary>
        /// Leaves the page without saving, so any unsaved edits in _entity are dropped.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }
        /// <summary>
        /// Runs once. It builds or loads the entity first, then fills the basis options and
        /// lookups, and finally auto-fits the grid columns.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
           
            if (id == 0)
            {
                // Defaults for a new policy: PolicyType "G" and active; no rules are created.
                _entity = new GraduationHonorPolicyEditModel()
                {
                    PolicyType = "G",
                    IsActive = true
                };
            }
            else
            {
                _entity = await _graduationHonorPolicyService.GetAsync(id);

                // Sorts before numbering, so ViewModelId values follow display order, e.g. loaded
                // sequences 30, 10, 20 become 10, 20, 30 with ids 0, 1, 2.
                _entity.Rules = _entity.Rules.OrderBy(o=>o.Sequence).ToList();

                foreach(var rule in _entity.Rules)
                {
                    // Post-increment assigns the current counter and then advances it, leaving
                    // _detailId ready for the next added rule.
                    rule.ViewModelId = _detailId++;
                }
            }

            // Fixed basis options; the Code is what gets stored in _entity.Basis, and the
            // localized Name is what the user sees.
            AcademicStandingBasisList = new List<SelectOptionModel>() {
                new SelectOptionModel() { Code = "C", Name = _loc["CREDIT_HOURS"] },
                new SelectOptionModel() { Code = "A", Name = _loc["ATTENDANCE_HOURS"] },
                new SelectOptionModel() { Code = "H", Name = _loc["COURSE_CLOCK_HOURS"] }};

            var systemConfigurationHttpClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            var academicsHttpClient = _httpClientFactory.CreateClient("AcademicsAPI");

            var emails = await _emailDefinitionService.GetListAsync();
            // Ordered by name so the notification combo box lists templates alphabetically.
            emailDefinitions = emails.OrderBy(o => o.Name).ToList();

            var academicDesignations = await _designationService.GetListAsync();
            // Only designations flagged as graduation-honors designations are offered and
            // displayed.
            designations = academicDesignations.Where(w=>w.IsGraduationHonorsDesignation).ToList();

            degrees = await _degreeService.GetListAsync();

            // Resizes every grid column to fit its content once the data has loaded.
            await rulesGridRef.AutoFitAllColumnsAsync();
        }

        /// <summary>
        /// In-cell edits arrive as the grid's edit item. The rule is found by ViewModelId, since
        /// added rules carry one while this component sets no other key for them.
        /// </summary>
        private void UpdateDetailItem(GridCommandEventArgs args)
        {
            var model = args.Item as GraduationHonorPolicyRuleEditModel;
            var item = _entity.Rules.FirstOrDefault(w => w.ViewModelId == model.ViewModelId);
            // If no rule matches, the edit is ignored.
            if (item != null)
            {
                // Copies each editable field; GraduationHonorPolicyId and ViewModelId are left as
                // they were.
                item.Sequence = model.Sequence;
                item.LowHours = model.LowHours;
                item.HighHours = model.HighHours;
                item.MinimumGpa = model.MinimumGpa;
                item.MaximumGpa = model.MaximumGpa;
                item.RuleMetNotificationTemplateId = model.RuleMetNotificationTemplateId;
                item.DesignationId = model.DesignationId;
                item.DegreeId = model.DegreeId;
                item.Comment = model.Comment;
            }
        }

        /// <summary>
        /// Appends a blank rule at the end of the order. With sequences 10 and 20 the new rule gets
        /// 30; with no rules it gets 10.
        /// </summary>
        private void HandleAddNewClick()
        {
            var listRules = _entity.Rules.ToList();
            int maxSequence = listRules.Any() ? listRules.Max(m => m.Sequence) : 0;

            var newItem = new GraduationHonorPolicyRuleEditModel()
            {
                Sequence = maxSequence + 10,
                GraduationHonorPolicyId = _entity.Id,
                ViewModelId = _detailId++
            };

            // The rule is added to a copy of the list, not the original.
            listRules.Add(newItem);

            // Assigns a new list instance to Rules so the grid's Data parameter changes reference
            // and the new row is shown.
            _entity.Rules = listRules.ToArray().ToList();
        }
        /// <summary>
        /// Raised by the form's OnValidSubmit. It picks update or add, then interprets the HTTP
        /// response.
        /// </summary>
        private async Task SaveItem()
        {
            var selectedItem = _entity;

            HttpResponseMessage response;

            // A positive Id means the policy already exists; anything else is sent as a new
            // policy.
            if (_entity.Id > 0)
            {
                response = await _graduationHonorPolicyService.UpdateAsync(_entity);
            }
            else
            {
                //Add new item
                response = await _graduationHonorPolicyService.AddAsync(selectedItem);
            }

            // Only 200 OK and 201 Created count as success; any other status code takes the error
            // branch.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["POLICY_SAVED"]);

                // Returns to the parent page only after a successful save, so a failure keeps the
                // user's edits on screen.
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // Adds the status enum's name to the message, e.g. a 400 response shows
                // "BadRequest".
                notifier.ShowError($"{_loc["SAVE_FAILED"]} {_loc["STATUS_CODE"]} {response.StatusCode}");
            }
        }

        /// <summary>
        /// Ignores a null selection, which leaves the stored GPA type unchanged, and writes the Id
        /// only when it differs from the current value.
        /// </summary>
        private void HandleGpaTypeDropDownChange(GpaTypeListModel selectedItem)
        {
            if (selectedItem != null)
            {
                if (_entity.InstitutionGpaTypeId != selectedItem.Id)
                {
                    _entity.InstitutionGpaTypeId = selectedItem.Id;
                }
            }
        }
    }
}
