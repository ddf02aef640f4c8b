/*
 * Edits one academic standing policy and its ordered rules in a Telerik form whose UI is built by
 * hand with render-tree calls. OnInitializedAsync creates a blank active policy for id 0 or loads
 * the saved one. It tags each rule with a local ViewModelId, then fetches the lookup lists the
 * rules grid uses to turn stored ids into names. In-cell grid edits are copied back by ViewModelId
 * in UpdateDetailItem, and HandleAddNewClick appends a rule ten past the highest Sequence. A valid
 * submit runs SaveItem, which adds or updates by Id and navigates up on success, while the
 * cascading isReadonly flag locks the inputs.
 */
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Academics.Components.AcademicStandingPolicies
{
    public class AcademicStandingPolicyDetails : ComponentBase
    {
        /// <summary>
        /// Route id of the policy: 0 builds a new policy in memory, and any other value is loaded
        /// through the policies service on init.
        /// </summary>
        [Parameter] public int id { get; set; }

        /// <summary>
        /// Shows the success or error message after SaveItem. SaveItem calls it on every save
        /// result, so an ancestor must cascade it.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        /// <summary>
        /// When true, the fieldset is disabled and each Telerik input gets Enabled false. The Add
        /// New toolbar button is left out and a Close button is rendered under the form. The same
        /// value is passed on to FormButtonsComponent.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// Counter that hands out ViewModelId values to rules. It starts at 0 and is incremented
        /// once per rule, so loaded rules get 0 to n-1 and added rules continue from n. These ids
        /// mean something only inside this component instance.
        /// </summary>
        private int _detailId { get; set; }

        [Inject] private IGradeLevelsService _gradeLevelService { get; set; }

        [Inject] private IDesignationsService _designationService { get; set; }

        [Inject] private IEmailDefinitionsService _emailDefinitionService { get; set; }

        [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Creates the named clients for the two APIs read directly in OnInitializedAsync; the
        /// other lookup lists come through injected services.
        /// </summary>
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// The policy bound to the form. It is replaced wholesale on init and again by the active
        /// switch's ItemChanged callback, so code should read it through this property rather than
        /// keep an older reference.
        /// </summary>
        private AcademicStandingPolicyEditModel _entity { get; set; } = new();

        /// <summary>
        /// Reassigned by the component reference capture in BuildRenderTree on each render.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();

        /// <summary>
        /// Loads, adds and updates the policy. The HttpResponseMessage it returns from a save
        /// decides which message SaveItem shows.
        /// </summary>
        [Inject] IAcademicStandingPoliciesService _AcademicStandingPolicyService { get; set; }

        [Inject] private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Fixed Code/Name pairs for the Basis radio group. The chosen Code string, not the
        /// localized name, is what is stored in _entity.Basis.
        /// </summary>
        private List<SelectOptionModel> academicStandingBasisList { get; set; } = new();
        /// <summary>
        /// Student statuses offered in the grid's student status column, limited on init to
        /// statuses of the active or inactive status types.
        /// </summary>
        private List<SelectOptionModel> statusList { get; set; } = new();
        /// <summary>
        /// Academic standing statuses shared by two grid columns: the previous status used for
        /// selection and the status set when a rule is met.
        /// </summary>
        private List<SelectOptionModel> academicStandingStatusList { get; set; } = new();
        /// <summary>
        /// Grade levels for the minimum grade level column, matched to rules by Id.
        /// </summary>
        private List<GradeLevelListModel> gradeLevelList { get; set; } = new();

        /// <summary>
        /// Email definitions sorted by name, offered as the notification template of a rule.
        /// </summary>
        private List<EmailDefinitionListModel> emailDefinitions { get; set; } = new();
        /// <summary>
        /// Designations for the designation column, holding only those that are not graduation
        /// honors designations.
        /// </summary>
        private List<DesignationModel> designations { get; set; } = new();

        /// <summary>
        /// Shared by the Cancel button of the form buttons and the Close button shown in read-only
        /// mode. It leaves the page without saving, so unsaved changes to _entity and its rules are
        /// dropped.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Loads or creates the policy first, then fetches the lookup lists one after another.
        /// Until a list arrives, the grid's template cells that read it find no match and render
        /// empty names.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // For id 0 the service is not called: PolicyType "A" and IsActive true are the
            // defaults for a new policy. _detailId stays at 0, so the first added rule gets
            // ViewModelId 0.
            if (id == 0)
            {
                _entity = new AcademicStandingPolicyEditModel() { PolicyType = "A", IsActive = true };
            }
            else
            {
                _entity = await _AcademicStandingPolicyService.GetAsync(id);
                // Sorting by Sequence sets the initial grid row order, and the ViewModelIds below
                // are handed out in that order. For stored Sequences 30, 10 and 20, the rules with
                // 10, 20 and 30 get ViewModelIds 0, 1 and 2.
                _entity.Rules = _entity.Rules.OrderBy(o => o.Sequence).ToList();

                // required for rules grid Update/Cancel processing
                foreach (var d in _entity.Rules)
                {
                    // Each rule gets a distinct ViewModelId from the shared counter.
                    // UpdateDetailItem finds the rule to change by this key rather than by object
                    // reference, which also works for added rules whose Id is never set here.
                    d.ViewModelId = _detailId++;
                }

                // Requests a render with the loaded policy, so the form can show it while the
                // lookup requests below are still being awaited.
                StateHasChanged();
            }

            // Rebuilt on each init from localized names. The Code letters are what gets saved as
            // Basis, so changing them changes the values stored for new saves.
            academicStandingBasisList = new()
            {
                new SelectOptionModel() { Code = "C", Name = _loc["CREDIT_HOURS"] },
                new SelectOptionModel() { Code = "A", Name = _loc["ATTENDANCE_HOURS"] },
                new SelectOptionModel() { Code = "H", Name = _loc["COURSE_CLOCK_HOURS"] },
            };

            // The name must match a client registered with IHttpClientFactory; an unknown name
            // yields an unconfigured client.
            var sysConfigurationClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            // GetFromJsonAsync throws when the response is not a success status, which ends
            // initialization before the remaining lists are loaded.
            var statuses = await sysConfigurationClient.GetFromJsonAsync<List<StatusModel>>("Statuses");

            // Keeps only statuses of the active or inactive status type, maps them to Id/Name/Code
            // options and sorts them by name. Grid cells and editors match rules on Id.
            statusList = statuses.Where(w => w.StatusTypeId == Constants.ActiveStatusTypeId || w.StatusTypeId == Constants.InactiveStatusTypeId).Select(s => new SelectOptionModel()
            {
                Id = s.Id,
                Name = s.Name,
                Code = s.Code,
            }).OrderBy(o => o.Name).ToList();

            var academicsClient = _httpClientFactory.CreateClient("AcademicsAPI");
            // Academic standing statuses come from the academics API reference types and are kept
            // unfiltered, only mapped and sorted by name.
            var academicStandingStatuses = await academicsClient.GetFromJsonAsync<List<StatusModel>>("ReferenceTypes/AcademicStandingStatuses");

            academicStandingStatusList = academicStandingStatuses.Select(s => new SelectOptionModel()
            {
                Id = s.Id,
                Name = s.Name,
                Code = s.Code,
            }).OrderBy(o => o.Name).ToList();

            // Email definitions come from the injected service and are sorted by name for the
            // notification combo box.
            var emails = await _emailDefinitionService.GetListAsync();
            emailDefinitions = emails.OrderBy(o => o.Name).ToList();

            var desig = await _designationService.GetListAsync();
            // Honors designations are dropped here, so the designation editor never offers them.
            designations = desig.Where(w => !w.IsGraduationHonorsDesignation).ToList();

            // Grade levels keep the order the service returns them in.
            gradeLevelList = await _gradeLevelService.GetListAsync();
        }

        /// <summary>
        /// Grid OnUpdate handler for in-cell edits. The edited item in args is matched to the
        /// stored rule by ViewModelId, and each editable field is copied onto that rule by hand.
        /// Edits to a field missing from this list are not kept on the rule that SaveItem sends. If
        /// no rule matches, the edit is dropped without a message.
        /// </summary>
        void UpdateDetailItem(GridCommandEventArgs args)
        {
            var item = args.Item as AcademicStandingPolicyRuleEditModel;
            // A match is unique, because each ViewModelId comes from a single increment of
            // _detailId.
            var existing = _entity.Rules.FirstOrDefault(w => w.ViewModelId == item.ViewModelId);
            if (existing != null)
            {
                // The list is not re-sorted after a Sequence change. Rules keep their position in
                // _entity.Rules, and the Sequence values carry the intended order.
                existing.Sequence = item.Sequence;
                existing.LowHours = item.LowHours;
                existing.HighHours = item.HighHours;
                existing.MinimumGpa = item.MinimumGpa;
                existing.MaximumGpa = item.MaximumGpa;
                existing.MinimumPercentAttended = item.MinimumPercentAttended;
                existing.MaximumPercentAttended = item.MaximumPercentAttended;
                existing.GradeLevelId = item.GradeLevelId;
                existing.PreviousAcademicStandingStatusId = item.PreviousAcademicStandingStatusId;
                existing.SetStudentStatusWhenRuleMet = item.SetStudentStatusWhenRuleMet;
                existing.SetAcademicStandingStatusWhenRuleMet = item.SetAcademicStandingStatusWhenRuleMet;
                existing.RuleMetNotificationTemplateId = item.RuleMetNotificationTemplateId;
                existing.DesignationId = item.DesignationId;
                existing.Comment = item.Comment;
            }
        }

        /// <summary>
        /// Toolbar Add New handler. It appends a rule whose Sequence is ten past the current
        /// maximum: with 10, 20 and 35 the new rule gets 45, and with no rules it gets 10. The
        /// rule's AcademicStandingPolicyId is _entity.Id, which is still 0 for an unsaved policy.
        /// </summary>
        void HandleAddNewClick()
        {
            // Works on a copy, so the list assigned back to Rules below is a different instance
            // from the one the grid was given.
            var orders = _entity.Rules.ToList();

            // The Any guard is needed because Max throws on an empty sequence.
            var order = orders.Any() ? orders.Max(m => m.Sequence) : 0;

            // required for rules grid Update/Cancel processing
            orders.Add(new AcademicStandingPolicyRuleEditModel() { Sequence = order + 10, AcademicStandingPolicyId = _entity.Id, ViewModelId = _detailId++ });

            // trigger grid refresh
            _entity.Rules = orders.ToArray().ToList();
        }

        /// <summary>
        /// Form OnValidSubmit handler, so it runs only after the data annotations checks pass. It
        /// picks add or update by _entity.Id, then reports the outcome through the notifier.
        /// </summary>
        async Task SaveItem()
        {
            HttpResponseMessage result;
            // A positive Id goes to UpdateAsync; 0, as set for a new policy on init, goes to
            // AddAsync.
            if (_entity.Id > 0)
            {
                result = await _AcademicStandingPolicyService.UpdateAsync(_entity);
            }
            else
            {
                result = await _AcademicStandingPolicyService.AddAsync(_entity);
            }

            // Only 200 OK and 201 Created count as success. Any other code, 204 No Content
            // included, takes the error branch, and the page stays open with the edits intact.
            if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["POLICY_SAVED"]);
                // Navigation happens only after success, so a failed save leaves the user on the
                // form to retry.
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // Joins two localized strings with the enum name of the status code; a 404
                // response, for example, ends the message with NotFound.
                notifier.ShowError($"{_loc["SAVE_FAILED"]} {_loc["STATUS_CODE"]} {result.StatusCode}");
            }
        }

        /// <summary>
        /// Receives the selected item from GpaTypeRequiredComboBox. A null selection is ignored, so
        /// clearing the combo box keeps the previous InstitutionGpaTypeId on the model. A different
        /// Id is written through, and an equal one is left alone.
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

        /// <summary>
        /// Builds the page: a padded div holds a fieldset whose disabled attribute follows
        /// isReadonly, with the Telerik form inside it. In read-only mode a Close button follows
        /// the fieldset. The integer in each builder call is its sequence number, which Blazor uses
        /// to diff renders, so each call site keeps a fixed number; the nested fragment methods
        /// continue the same numbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenElement(2, "fieldset");
            // A disabled fieldset disables the native form controls inside it. The Telerik inputs
            // in the templates also receive Enabled = !isReadonly.
            builder.AddAttribute(3, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(4);
            builder.AddComponentParameter(5, "Model", _entity);
            builder.AddComponentParameter(6, "Columns", 1);
            builder.AddComponentParameter(7, "ColumnSpacing", "20px");
            // SaveItem is wired to OnValidSubmit, so an invalid model never reaches the service.
            builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(9, "FormValidation", (RenderFragment)RenderFormValidation);
            builder.AddAttribute(13, "FormItems", (RenderFragment)RenderFormItems);
            // The FormButtons sequence number follows the highest one used inside the fragments
            // that RenderFormItems renders.
            builder.AddAttribute(347, "FormButtons", (RenderFragment)RenderFormButtons);
            // The capture runs on each render and overwrites _form with the current form instance.
            builder.AddComponentReferenceCapture(351, value => _form = (TelerikForm)value);
            builder.CloseComponent();
            builder.CloseElement();

            // The Close button exists only in read-only mode; in edit mode, leaving goes through
            // the cancel callback of FormButtonsComponent.
            if (isReadonly)
            {
                builder.OpenElement(352, "div");
                builder.AddAttribute(353, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(354);
                builder.AddComponentParameter(355, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(356, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(357, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                // The button text is the localized string's Value, added as plain content.
                builder.AddAttribute(358, "ChildContent", (RenderFragment)(content => content.AddContent(359, _loc["CLOSE"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// DataAnnotationsValidator connects the edit model's data annotation attributes to the
        /// form's EditContext, and the summary lists every failure at the top.
        /// </summary>
        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(10);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(12);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders three parts in order: the configuration group in two columns, the rules grid
        /// group, and the enabled switch bound to IsActive.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(14);
            builder.AddComponentParameter(15, "LabelText", _loc["ACADEMIC_STANDING_POLICY_CONFIGURATION"].Value);
            builder.AddComponentParameter(16, "Columns", 2);
            builder.AddComponentParameter(17, "ColumnSpacing", "20px");
            builder.AddAttribute(18, "ChildContent", (RenderFragment)RenderConfigurationItems);
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(148);
            builder.AddComponentParameter(149, "LabelText", _loc["RULES"].Value);
            builder.AddAttribute(150, "ChildContent", (RenderFragment)RenderRulesItems);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(337);
            builder.AddComponentParameter(338, "Field", "IsActive");
            builder.AddComponentParameter(339, "LabelText", _loc["ENABLED"].Value);
            builder.AddAttribute(340, "Template", (RenderFragment)RenderActiveTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// Name and Code get the form's default editors for their property types; the other fields
        /// use templates, each supplying its own label, input and hint text.
        /// </summary>
        private void RenderConfigurationItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(19);
            builder.AddComponentParameter(20, "Field", "Name");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(22);
            builder.AddComponentParameter(23, "Field", "Code");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(25);
            builder.AddComponentParameter(26, "Field", "Basis");
            builder.AddAttribute(27, "Template", (RenderFragment)RenderBasisTemplate);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(46);
            builder.AddComponentParameter(47, "Field", "MaximumTimeFrame");
            builder.AddComponentParameter(48, "LabelText", _loc["MAXIMUM_TIME_FRAME"].Value);
            builder.AddAttribute(49, "Template", (RenderFragment)RenderMaximumTimeFrameTemplate);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(69);
            builder.AddComponentParameter(70, "Field", "CompletionRate");
            builder.AddAttribute(71, "Template", (RenderFragment)RenderCompletionRateTemplate);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(91);
            builder.AddComponentParameter(92, "Field", "InstitutionGpaTypeId");
            builder.AddAttribute(93, "Template", (RenderFragment)RenderGpaTypeTemplate);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(104);
            builder.AddComponentParameter(105, "Field", "MinimumHoursCompleted");
            builder.AddAttribute(106, "Template", (RenderFragment)RenderMinimumHoursTemplate);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(126);
            builder.AddComponentParameter(127, "Field", "MaximumHoursCompleted");
            builder.AddAttribute(128, "Template", (RenderFragment)RenderMaximumHoursTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// The label's for attribute matches the Id given to the radio group, so clicking the label
        /// targets that input. The label text ends with an asterisk.
        /// </summary>
        private void RenderBasisTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(28, "label");
            builder.AddAttribute(29, "for", "basis");
            builder.AddAttribute(30, "class", "k-label k-form-label");
            builder.AddContent(31, $"{_loc["BASIS"]}*");
            builder.CloseElement();
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "k-form-field-wrap");
            // Value, ValueChanged and ValueExpression together form the two-way binding.
            // ValueExpression lets form validation attach its messages to Basis.
            builder.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(35);
            builder.AddComponentParameter(36, "Id", "basis");
            builder.AddComponentParameter(37, "Data", academicStandingBasisList);
            builder.AddComponentParameter(38, "Layout", RadioGroupLayout.Horizontal);
            builder.AddComponentParameter(39, "ValueField", "Code");
            builder.AddComponentParameter(40, "TextField", "Name");
            // The radio group locks together with the fieldset whenever isReadonly is true.
            builder.AddComponentParameter(41, "Enabled", !isReadonly);
            builder.AddComponentParameter(42, "Value", _entity.Basis);
            builder.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.Basis = value));
            builder.AddComponentParameter(44, "ValueExpression", (Expression<Func<string>>)(() => _entity.Basis));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The maximum time frame input is capped at 300 by Max. No minimum is set here, and the
        /// value may be left null.
        /// </summary>
        private void RenderMaximumTimeFrameTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(50, "label");
            builder.AddAttribute(51, "for", "max");
            builder.AddAttribute(52, "class", "k-label k-form-label");
            builder.AddContent(53, _loc["MAXIMUM_TIME_FRAME"].Value);
            builder.CloseElement();
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "k-form-field-wrap");
            builder.OpenComponent<TelerikNumericTextBox<decimal?>>(57);
            builder.AddComponentParameter(58, "Id", "max");
            builder.AddComponentParameter(59, "Max", (decimal?)300m);
            builder.AddComponentParameter(60, "Enabled", !isReadonly);
            builder.AddComponentParameter(61, "Value", _entity.MaximumTimeFrame);
            builder.AddComponentParameter(62, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => _entity.MaximumTimeFrame = value));
            builder.AddComponentParameter(63, "ValueExpression", (Expression<Func<decimal?>>)(() => _entity.MaximumTimeFrame));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(65, "div");
            builder.OpenElement(66, "small");
            builder.AddContent(67, _loc["MAXIMUM_TIME_FRAME_TO_COMPLETE_PROGRAM"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The completion rate input is capped at 100 and may be left null; the hint text under it
        /// comes from the localizer.
        /// </summary>
        private void RenderCompletionRateTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(72, "label");
            builder.AddAttribute(73, "for", "comprate");
            builder.AddAttribute(74, "class", "k-label k-form-label");
            builder.AddContent(75, $"{_loc["COMPLETION_RATE"]}*");
            builder.CloseElement();
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "k-form-field-wrap");
            builder.OpenComponent<TelerikNumericTextBox<decimal?>>(79);
            builder.AddComponentParameter(80, "Id", "comprate");
            builder.AddComponentParameter(81, "Max", (decimal?)100m);
            builder.AddComponentParameter(82, "Enabled", !isReadonly);
            builder.AddComponentParameter(83, "Value", _entity.CompletionRate);
            builder.AddComponentParameter(84, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => _entity.CompletionRate = value));
            builder.AddComponentParameter(85, "ValueExpression", (Expression<Func<decimal?>>)(() => _entity.CompletionRate));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(87, "div");
            builder.OpenElement(88, "small");
            builder.AddContent(89, _loc["MUST_COMPLETE_A_MINIMUM_PERCENT_OF_ATTEMPTED_COURSES"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The GPA type uses a separate combo box component that takes the current id as
        /// SelectedValue. It reports the selected item, not its id, through SelectedItemChanged,
        /// and HandleGpaTypeDropDownChange extracts the Id. This template passes no Enabled flag.
        /// </summary>
        private void RenderGpaTypeTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(94, "label");
            builder.AddAttribute(95, "for", "gpaTypeId");
            builder.AddAttribute(96, "class", "k-label k-form-label");
            builder.AddContent(97, $"{_loc["INSTITUTION_GPA_TYPE"]}*");
            builder.CloseElement();
            builder.OpenComponent<GpaTypeRequiredComboBox>(99);
            builder.AddComponentParameter(100, "Id", "gpaTypeId");
            builder.AddComponentParameter(101, "SelectedItemChanged", EventCallback.Factory.Create<GpaTypeListModel>(this, HandleGpaTypeDropDownChange));
            builder.AddComponentParameter(102, "SelectedValue", _entity.InstitutionGpaTypeId);
            builder.CloseComponent();
        }

        /// <summary>
        /// The minimum hours input is capped at 5000 and may be left null, like the maximum hours
        /// input below.
        /// </summary>
        private void RenderMinimumHoursTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(107, "label");
            builder.AddAttribute(108, "for", "minhrs");
            builder.AddAttribute(109, "class", "k-label k-form-label");
            builder.AddContent(110, _loc["MINIMUM_HOURS"].Value);
            builder.CloseElement();
            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "k-form-field-wrap");
            builder.OpenComponent<TelerikNumericTextBox<decimal?>>(114);
            builder.AddComponentParameter(115, "Id", "minhrs");
            builder.AddComponentParameter(116, "Max", (decimal?)5000m);
            builder.AddComponentParameter(117, "Enabled", !isReadonly);
            builder.AddComponentParameter(118, "Value", _entity.MinimumHoursCompleted);
            builder.AddComponentParameter(119, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => _entity.MinimumHoursCompleted = value));
            builder.AddComponentParameter(120, "ValueExpression", (Expression<Func<decimal?>>)(() => _entity.MinimumHoursCompleted));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(122, "div");
            builder.OpenElement(123, "small");
            builder.AddContent(124, _loc["MINIMUM_HOURS_COMPLETE_TO_INCLUDE_IN_EVAL"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The maximum hours input uses the same cap of 5000 as the minimum hours input.
        /// </summary>
        private void RenderMaximumHoursTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(129, "label");
            builder.AddAttribute(130, "for", "maxhrs");
            builder.AddAttribute(131, "class", "k-label k-form-label");
            builder.AddContent(132, _loc["MAXIMUM_HOURS"].Value);
            builder.CloseElement();
            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "k-form-field-wrap");
            builder.OpenComponent<TelerikNumericTextBox<decimal?>>(136);
            builder.AddComponentParameter(137, "Id", "maxhrs");
            builder.AddComponentParameter(138, "Max", (decimal?)5000m);
            builder.AddComponentParameter(139, "Enabled", !isReadonly);
            builder.AddComponentParameter(140, "Value", _entity.MaximumHoursCompleted);
            builder.AddComponentParameter(141, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => _entity.MaximumHoursCompleted = value));
            builder.AddComponentParameter(142, "ValueExpression", (Expression<Func<decimal?>>)(() => _entity.MaximumHoursCompleted));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(144, "div");
            builder.OpenElement(145, "small");
            builder.AddContent(146, _loc["MAXIMUM_HOURS_COMPLETE_TO_INCLUDE_IN_EVAL"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps the grid in a FormItem template, so it sits in the form layout without being bound
        /// to a single field.
        /// </summary>
        private void RenderRulesItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(151);
            builder.AddAttribute(152, "Template", (RenderFragment)RenderRulesGrid);
            builder.CloseComponent();
        }

        /// <summary>
        /// Data is _entity.Rules itself, so the new list assigned by HandleAddNewClick reaches the
        /// grid on the next render. No OnCreate or OnDelete handler is passed, so rows are added
        /// only through HandleAddNewClick. Committed cell edits arrive in UpdateDetailItem.
        /// </summary>
        private void RenderRulesGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<AcademicStandingPolicyRuleEditModel>>(153);
            builder.AddComponentParameter(154, "Data", _entity.Rules);
            builder.AddComponentParameter(155, "Width", "100%");
            builder.AddComponentParameter(156, "Sortable", true);
            builder.AddComponentParameter(157, "Resizable", true);
            builder.AddComponentParameter(158, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(159, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddComponentParameter(160, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDetailItem));
            builder.AddComponentParameter(161, "EditMode", GridEditMode.Incell);
            builder.AddAttribute(162, "GridExport", (RenderFragment)RenderGridExport);
            builder.AddAttribute(166, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
            builder.AddAttribute(182, "GridColumns", (RenderFragment)RenderGridColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// The export covers all rows, not only the current page, and always uses the same file
        /// name.
        /// </summary>
        private void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(163);
            builder.AddComponentParameter(164, "FileName", "AcademicStanding-rules-export");
            builder.AddComponentParameter(165, "AllPages", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Add New is rendered only when editable, while the export button and the search box are
        /// always present.
        /// </summary>
        private void RenderGridToolBar(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(167);
                builder.AddComponentParameter(168, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
                builder.AddComponentParameter(169, "Icon", FontIcon.Plus);
                builder.AddAttribute(170, "ChildContent", (RenderFragment)(content => content.AddContent(171, _loc["ADDNEW"].Value)));
                builder.CloseComponent();
            }

            // The spacer pushes the items after it to the far end of the toolbar.
            builder.AddMarkupContent(172, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridCommandButton>(173);
            // The ExcelExport command makes this button run the grid's built-in export, configured
            // in RenderGridExport.
            builder.AddComponentParameter(174, "Command", "ExcelExport");
            builder.AddAttribute(175, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(176, "i");
                content.AddAttribute(177, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(178, "style", "color: green;");
                content.AddAttribute(179, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.OpenComponent<GridSearchBox>(181);
            builder.CloseComponent();
        }

        /// <summary>
        /// Groups the columns under three headers: selection criteria, evaluation thresholds, and
        /// actions when a rule is met. Each group fills its child columns from its own method.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(183);
            builder.AddComponentParameter(184, "TextAlign", ColumnTextAlign.Center);
            builder.AddComponentParameter(185, "Title", _loc["PROGRESS_SELECTION"].Value);
            builder.AddAttribute(186, "Columns", (RenderFragment)RenderSelectionColumns);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(219);
            builder.AddComponentParameter(220, "TextAlign", ColumnTextAlign.Center);
            builder.AddComponentParameter(221, "Title", _loc["PROGRESS_EVALUATION"].Value);
            builder.AddAttribute(222, "Columns", (RenderFragment)RenderEvaluationColumns);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(260);
            builder.AddComponentParameter(261, "TextAlign", ColumnTextAlign.Center);
            builder.AddComponentParameter(262, "Title", _loc["ACTION_WHEN_RULE_MET"].Value);
            builder.AddAttribute(263, "Columns", (RenderFragment)RenderActionColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Plain Field columns use the grid's default in-cell editor for the property type. The
        /// previous status column adds a display template and a combo box editor.
        /// </summary>
        private void RenderSelectionColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(187);
            builder.AddComponentParameter(188, "Width", "100px");
            builder.AddComponentParameter(189, "Field", "Sequence");
            builder.AddComponentParameter(190, "Title", _loc["ORDER"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(192);
            builder.AddComponentParameter(193, "Width", "180px");
            builder.AddComponentParameter(194, "Field", "LowHours");
            builder.AddComponentParameter(195, "Title", _loc["LOW_HOURS"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(197);
            builder.AddComponentParameter(198, "Width", "180px");
            builder.AddComponentParameter(199, "Field", "HighHours");
            builder.AddComponentParameter(200, "Title", _loc["HIGH_HOURS"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(202);
            builder.AddComponentParameter(203, "Width", "240px");
            builder.AddComponentParameter(204, "Field", "PreviousAcademicStandingStatusId");
            builder.AddComponentParameter(205, "Title", _loc["PREV_ACADEMIC_STANDING_STATUS"].Value);
            // The template receives the row as object, and the as cast turns it back into the rule
            // model.
            builder.AddAttribute(206, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                // Shows the name of the status whose Id equals the stored id. A null id, or an id
                // missing from the list, gives an empty cell.
                var status = academicStandingStatusList.FirstOrDefault(w => w.Id == item.PreviousAcademicStandingStatusId);
                cell.OpenElement(207, "span");
                cell.AddContent(208, status?.Name);
                cell.CloseElement();
            }));
            // The editor writes straight to the row item passed as context. The grid then raises
            // OnUpdate with that item, and UpdateDetailItem copies it onto the stored rule.
            builder.AddAttribute(209, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                editor.OpenComponent<TelerikComboBox<SelectOptionModel, int?>>(210);
                editor.AddComponentParameter(211, "Data", academicStandingStatusList);
                editor.AddComponentParameter(212, "TextField", "Name");
                editor.AddComponentParameter(213, "ValueField", "Id");
                editor.AddComponentParameter(214, "Width", "100%");
                editor.AddComponentParameter(215, "Value", item.PreviousAcademicStandingStatusId);
                editor.AddComponentParameter(216, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => item.PreviousAcademicStandingStatusId = value));
                editor.AddComponentParameter(217, "ValueExpression", (Expression<Func<int?>>)(() => item.PreviousAcademicStandingStatusId));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderEvaluationColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(223);
            builder.AddComponentParameter(224, "Width", "180px");
            builder.AddComponentParameter(225, "Field", "MinimumGpa");
            builder.AddComponentParameter(226, "Title", _loc["MINIMUM_GPA"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(228);
            builder.AddComponentParameter(229, "Width", "180px");
            builder.AddComponentParameter(230, "Field", "MaximumGpa");
            builder.AddComponentParameter(231, "Title", _loc["MAXIMUM_GPA"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(233);
            builder.AddComponentParameter(234, "Width", "180px");
            builder.AddComponentParameter(235, "Field", "MinimumPercentAttended");
            builder.AddComponentParameter(236, "Title", _loc["MINIMUM_PERCENT_ATTENDED"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(238);
            builder.AddComponentParameter(239, "Width", "180px");
            builder.AddComponentParameter(240, "Field", "MaximumPercentAttended");
            builder.AddComponentParameter(241, "Title", _loc["MAXIMUM_PERCENT_ATTENDED"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(243);
            builder.AddComponentParameter(244, "Width", "240px");
            builder.AddComponentParameter(245, "Field", "GradeLevelId");
            builder.AddComponentParameter(246, "Title", _loc["MINIMUM_GRADE_LEVEL"].Value);
            builder.AddAttribute(247, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                // GetValueOrDefault turns a null GradeLevelId into 0 for the comparison, so an
                // empty value shows no name unless a grade level has Id 0.
                var gradeLevel = gradeLevelList.FirstOrDefault(w => w.Id == item.GradeLevelId.GetValueOrDefault());
                cell.OpenElement(248, "span");
                cell.AddContent(249, gradeLevel?.Name);
                cell.CloseElement();
            }));
            builder.AddAttribute(250, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                editor.OpenComponent<TelerikComboBox<GradeLevelListModel, int?>>(251);
                editor.AddComponentParameter(252, "Data", gradeLevelList);
                editor.AddComponentParameter(253, "TextField", "Name");
                editor.AddComponentParameter(254, "ValueField", "Id");
                editor.AddComponentParameter(255, "Width", "100%");
                editor.AddComponentParameter(256, "Value", item.GradeLevelId);
                editor.AddComponentParameter(257, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => item.GradeLevelId = value));
                editor.AddComponentParameter(258, "ValueExpression", (Expression<Func<int?>>)(() => item.GradeLevelId));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds five action columns: academic standing status, designation, notification
        /// template, student status, and a plain comment column with the default editor.
        /// </summary>
        private void RenderActionColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(264);
            builder.AddComponentParameter(265, "Width", "240px");
            builder.AddComponentParameter(266, "Field", "SetAcademicStandingStatusWhenRuleMet");
            builder.AddComponentParameter(267, "Title", _loc["ACADEMIC_STANDING_STATUS"].Value);
            builder.AddAttribute(268, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                var status = academicStandingStatusList.FirstOrDefault(w => w.Id == item.SetAcademicStandingStatusWhenRuleMet);
                cell.OpenElement(269, "span");
                cell.AddContent(270, status?.Name);
                cell.CloseElement();
            }));
            builder.AddAttribute(271, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                // This combo box is typed int, not int?, because
                // SetAcademicStandingStatusWhenRuleMet is a non-nullable int. A rule added by
                // HandleAddNewClick carries 0 there until a status is chosen.
                editor.OpenComponent<TelerikComboBox<SelectOptionModel, int>>(272);
                editor.AddComponentParameter(273, "Data", academicStandingStatusList);
                editor.AddComponentParameter(274, "TextField", "Name");
                editor.AddComponentParameter(275, "ValueField", "Id");
                editor.AddComponentParameter(276, "Width", "100%");
                editor.AddComponentParameter(277, "Value", item.SetAcademicStandingStatusWhenRuleMet);
                editor.AddComponentParameter(278, "ValueChanged", EventCallback.Factory.Create<int>(this, value => item.SetAcademicStandingStatusWhenRuleMet = value));
                editor.AddComponentParameter(279, "ValueExpression", (Expression<Func<int>>)(() => item.SetAcademicStandingStatusWhenRuleMet));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(281);
            builder.AddComponentParameter(282, "Width", "240px");
            builder.AddComponentParameter(283, "Field", "DesignationId");
            builder.AddComponentParameter(284, "Title", _loc["DESIGNATION"].Value);
            builder.AddAttribute(285, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                // The lookup searches only the non-honors designations kept on init, so a rule
                // pointing at an honors designation shows an empty cell.
                var designation = designations.FirstOrDefault(w => w.Id == item.DesignationId);
                cell.OpenElement(286, "span");
                cell.AddContent(287, designation?.Name);
                cell.CloseElement();
            }));
            builder.AddAttribute(288, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                editor.OpenComponent<TelerikComboBox<DesignationModel, int?>>(289);
                editor.AddComponentParameter(290, "Data", designations);
                editor.AddComponentParameter(291, "TextField", "Name");
                editor.AddComponentParameter(292, "ValueField", "Id");
                editor.AddComponentParameter(293, "Width", "100%");
                editor.AddComponentParameter(294, "Value", item.DesignationId);
                editor.AddComponentParameter(295, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => item.DesignationId = value));
                editor.AddComponentParameter(296, "ValueExpression", (Expression<Func<int?>>)(() => item.DesignationId));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(298);
            builder.AddComponentParameter(299, "Width", "180px");
            builder.AddComponentParameter(300, "Field", "RuleMetNotificationTemplateId");
            builder.AddComponentParameter(301, "Title", _loc["NOTIFICATION"].Value);
            builder.AddAttribute(302, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                // Matches RuleMetNotificationTemplateId against the ids of the loaded email
                // definitions; no match gives an empty cell.
                var email = emailDefinitions.FirstOrDefault(w => w.Id == item.RuleMetNotificationTemplateId);
                cell.OpenElement(303, "span");
                cell.AddContent(304, email?.Name);
                cell.CloseElement();
            }));
            builder.AddAttribute(305, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                editor.OpenComponent<TelerikComboBox<EmailDefinitionListModel, int?>>(306);
                editor.AddComponentParameter(307, "Data", emailDefinitions);
                editor.AddComponentParameter(308, "TextField", "Name");
                editor.AddComponentParameter(309, "ValueField", "Id");
                editor.AddComponentParameter(310, "Width", "100%");
                editor.AddComponentParameter(311, "Value", item.RuleMetNotificationTemplateId);
                editor.AddComponentParameter(312, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => item.RuleMetNotificationTemplateId = value));
                editor.AddComponentParameter(313, "ValueExpression", (Expression<Func<int?>>)(() => item.RuleMetNotificationTemplateId));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(315);
            builder.AddComponentParameter(316, "Width", "180px");
            builder.AddComponentParameter(317, "Field", "SetStudentStatusWhenRuleMet");
            builder.AddComponentParameter(318, "Title", _loc["STUDENT_STATUS"].Value);
            builder.AddAttribute(319, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                // The lookup searches only the active and inactive type statuses kept on init, so
                // an id of any other status type shows an empty cell.
                var status = statusList.FirstOrDefault(w => w.Id == item.SetStudentStatusWhenRuleMet);
                cell.OpenElement(320, "span");
                cell.AddContent(321, status?.Name);
                cell.CloseElement();
            }));
            builder.AddAttribute(322, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                var item = context as AcademicStandingPolicyRuleEditModel;
                editor.OpenComponent<TelerikComboBox<SelectOptionModel, int?>>(323);
                editor.AddComponentParameter(324, "Data", statusList);
                editor.AddComponentParameter(325, "TextField", "Name");
                editor.AddComponentParameter(326, "ValueField", "Id");
                editor.AddComponentParameter(327, "Width", "100%");
                editor.AddComponentParameter(328, "Value", item.SetStudentStatusWhenRuleMet);
                editor.AddComponentParameter(329, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => item.SetStudentStatusWhenRuleMet = value));
                editor.AddComponentParameter(330, "ValueExpression", (Expression<Func<int?>>)(() => item.SetStudentStatusWhenRuleMet));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(332);
            builder.AddComponentParameter(333, "Width", "200px");
            builder.AddComponentParameter(334, "Field", "Comment");
            builder.AddComponentParameter(335, "Title", _loc["COMMENT"].Value);
            builder.CloseComponent();
        }

        /// <summary>
        /// The switch gets the whole model and hands a model back through ItemChanged, which
        /// replaces _entity. Later renders and SaveItem then use the returned instance.
        /// </summary>
        private void RenderActiveTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(341, "label");
            builder.AddContent(342, _loc["IS_THIS_ITEM_ACTIVE"].Value);
            builder.CloseElement();
            builder.OpenComponent<ActiveItemSwitch<AcademicStandingPolicyEditModel>>(344);
            builder.AddComponentParameter(345, "Item", _entity);
            builder.AddComponentParameter(346, "ItemChanged", EventCallback.Factory.Create<AcademicStandingPolicyEditModel>(this, value => _entity = value));
            builder.CloseComponent();
        }

        /// <summary>
        /// The buttons component receives isReadonly and uses OnClear as its cancel callback, so
        /// cancel leaves the page the same way the Close button does.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(348);
            builder.AddComponentParameter(349, "isReadonly", isReadonly);
            builder.AddComponentParameter(350, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.CloseComponent();
        }
    }
}
