/*
 * Builds, loads and saves the edit form for one satisfactory progress policy, with the render tree
 * written by hand through RenderTreeBuilder. OnInitializedAsync either starts a blank policy (id
 * 0) or loads one and numbers its rules. It then fills the basis, student-status, SAP-status and
 * email-definition lists that the radio group, the combo boxes and the grid's display templates
 * read on every render. Grid cell edits are copied back into _entity.Rules by matching
 * ViewModelId, a page-local key counted in _detailId. A valid submit updates or adds depending on
 * whether _entity.Id is positive. It then notifies through the cascaded notifier and navigates up
 * one level only on OK or Created.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.Academics.Components.SatisfactoryProgressPolicies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Threading.Tasks;
    using Microsoft.Extensions.Localization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;
    using WelreVio.Sis.Academics.Components.Pages;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Models.Communication;
    using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Services.Communication;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using WelreVio.Web.Shared.Extensions;
    using WelreVio.Web.Shared.Framework;

    /// <summary>
    /// Shows one policy chosen by id; the cascaded isReadonly flag switches every section into
    /// view-only mode.
    /// </summary>
    public class SatisfactoryProgressPolicyDetails : ComponentBase
    {
        [Inject]
        private IEmailDefinitionsService _emailDefinitionService { get; set; } = null!;

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; } = null!;

        [Inject]
        private ISatisfactoryProgressPoliciesService _satisfactoryProgressPolicyService { get; set; } = null!;

        [Inject]
        private NavigationManager _navigationManager { get; set; } = null!;

        /// <summary>
        /// Zero means a new, empty policy; any other value is fetched through the policies service
        /// in OnInitializedAsync.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        /// <summary>
        /// Supplied by an ancestor component; SaveItem reports both success and failure through it.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = null!;

        /// <summary>
        /// When true, the fieldset is disabled, the radio group and numeric boxes get Enabled
        /// false, the Add New button is hidden and an extra Close button is rendered.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// The form model; it is replaced on load and again whenever ActiveItemSwitch raises
        /// ItemChanged, so render lambdas read the field at render time rather than keeping a
        /// reference.
        /// </summary>
        private SatisfactoryProgressPolicyEditModel _entity { get; set; } = new();

        /// <summary>
        /// Overwritten by the reference capture in BuildRenderTree each time the form renders.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();

        /// <summary>
        /// Running counter for ViewModelId; e.g. three loaded rules get 0, 1 and 2, and the next
        /// added rule gets 3. Rows therefore have distinct keys even before they have database ids.
        /// </summary>
        private int _detailId { get; set; }


        /// <summary>
        /// Radio options keyed by Code; the other three lists are keyed by Id and shown by Name in
        /// combo boxes and grid cells.
        /// </summary>
        private List<SelectOptionModel> sapBasisList { get; set; } = new();

        private List<SelectOptionModel> statusList { get; set; } = new();

        private List<SelectOptionModel> sapStatusList { get; set; } = new();

        private List<EmailDefinitionListModel> emailDefinitions { get; set; } = new();

        /// <summary>
        /// Sequence numbers are fixed literals per position so Blazor's diff can match frames
        /// between renders. The optional Close button uses its own numbers, 13 to 19, so its
        /// presence does not shift the form's frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenElement(2, "fieldset");
            // Blazor omits the attribute when the value is false, so the fieldset is only disabled
            // in read-only mode.
            builder.AddAttribute(3, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(4);
            builder.AddAttribute(5, "Model", _entity);
            builder.AddAttribute(6, "Columns", 1);
            builder.AddAttribute(7, "ColumnSpacing", "20px");
            // Fires only after validation passes, so SaveItem never runs while data-annotation
            // errors remain.
            builder.AddAttribute(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(9, "FormValidation", (RenderFragment)RenderFormValidation);
            builder.AddAttribute(10, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddAttribute(11, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.AddComponentReferenceCapture(12, form => _form = (TelerikForm)form);
            builder.CloseComponent();
            builder.CloseElement();

            // The Close button sits outside the disabled fieldset, so it stays clickable in
            // read-only mode; it leaves the page like Cancel.
            if (isReadonly)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(15);
                builder.AddAttribute(16, "ButtonType", ButtonType.Button);
                builder.AddAttribute(17, "Icon", FontIcon.Cancel);
                builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["CLOSE"])));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The validator checks the annotations of _entity's model type; the summary lists the
        /// resulting messages above the form.
        /// </summary>
        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(1);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders four sections in order: configuration, rules grid, passing options and the
        /// enabled switch. Each Field string must equal a property name on the edit model for the
        /// form to bind it.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddAttribute(1, "LabelText", (string)_loc["SATISFACTORY_PROGRESS_POLICY_CONFIGURATION"]);
            builder.AddAttribute(2, "Columns", 2);
            builder.AddAttribute(3, "ColumnSpacing", "20px");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderPolicyConfiguration);
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(5);
            builder.AddAttribute(6, "LabelText", (string)_loc["RULES"]);
            // The rules grid is not tied to one property, so its FormItem has only a Template and
            // no Field.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(0);
                group.AddAttribute(1, "Template", (RenderFragment)RenderRulesGrid);
                group.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(8);
            builder.AddAttribute(9, "Columns", 2);
            builder.AddAttribute(10, "ColumnSpacing", "20px");
            builder.AddAttribute(11, "LabelText", (string)_loc["WHEN_SAP_IS_PASSING"]);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderPassingGroup);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(13);
            builder.AddAttribute(14, "Field", "IsActive");
            builder.AddAttribute(15, "LabelText", (string)_loc["ENABLED"]);
            builder.AddAttribute(16, "Template", (RenderFragment)RenderActiveSwitch);
            builder.CloseComponent();
        }

        /// <summary>
        /// Name and Code use the form's default editors. The other items use templates with their
        /// own label, editor and optional hint; a trailing asterisk is simply appended to the label
        /// text.
        /// </summary>
        private void RenderPolicyConfiguration(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Field", "Name");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(2);
            builder.AddAttribute(3, "Field", "Code");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(4);
            builder.AddAttribute(5, "Field", "Basis");
            builder.AddAttribute(6, "Template", (RenderFragment)(template =>
            {
                // Helpers open a region at the given sequence, so their inner numbering restarts
                // at 0 without clashing with this template's numbers.
                RenderFieldLabel(template, 0, "basis", $"{_loc["SAP_BASIS"]}*");
                template.OpenElement(1, "div");
                template.AddAttribute(2, "class", "k-form-field-wrap");
                template.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(3);
                template.AddAttribute(4, "Id", "basis");
                template.AddAttribute(5, "Data", sapBasisList);
                template.AddAttribute(6, "Layout", RadioGroupLayout.Horizontal);
                template.AddAttribute(7, "ValueField", "Code");
                template.AddAttribute(8, "TextField", "Name");
                template.AddAttribute(9, "Enabled", !isReadonly);
                template.AddAttribute(10, "Value", _entity.Basis);
                // Writes the chosen Code ("C", "A" or "H") straight into _entity.Basis;
                // ValueExpression lets validation messages attach to Basis.
                template.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.Basis = value));
                template.AddAttribute(12, "ValueExpression", (Expression<Func<string>>)(() => _entity.Basis));
                template.CloseComponent();
                template.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(7);
            builder.AddAttribute(8, "Field", "IncludeTransferHours");
            builder.AddAttribute(9, "LabelText", (string)_loc["INCLUDE_TRANSFERS"]);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(10);
            builder.AddAttribute(11, "Field", "MaximumTimeFrame");
            builder.AddAttribute(12, "LabelText", (string)_loc["MAXIMUM_TIME_FRAME"]);
            builder.AddAttribute(13, "Template", (RenderFragment)(template =>
            {
                RenderFieldLabel(template, 0, "max", $"{_loc["MAXIMUM_TIME_FRAME"]}");
                template.OpenElement(1, "div");
                template.AddAttribute(2, "class", "k-form-field-wrap");
                // Capped at 300 with no minimum set; changes write to _entity.MaximumTimeFrame.
                RenderDecimalBox(template, 3, "max", 300m, _entity.MaximumTimeFrame, value => _entity.MaximumTimeFrame = value, () => _entity.MaximumTimeFrame);
                template.CloseElement();
                RenderHint(template, 4, (string)_loc["MAXIMUM_TIME_FRAME_TO_COMPLETE_PROGRAM"]);
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(14);
            builder.AddAttribute(15, "Field", "CompletionRate");
            builder.AddAttribute(16, "Template", (RenderFragment)(template =>
            {
                RenderFieldLabel(template, 0, "comprate", $"{_loc["COMPLETION_RATE"]}*");
                template.OpenElement(1, "div");
                template.AddAttribute(2, "class", "k-form-field-wrap");
                // Capped at 100, matching a percentage of attempted courses.
                RenderDecimalBox(template, 3, "comprate", 100m, _entity.CompletionRate, value => _entity.CompletionRate = value, () => _entity.CompletionRate);
                template.CloseElement();
                RenderHint(template, 4, (string)_loc["MUST_COMPLETE_A_MINIMUM_PERCENT_OF_ATTEMPTED_COURSES"]);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds to _entity.Rules as it stands at render time. HandleAddNewClick assigns a new
        /// list, and the next render hands that list to the grid. In-cell edits arrive in
        /// UpdateDetailItem.
        /// </summary>
        private void RenderRulesGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<SatisfactoryProgressPolicyRuleEditModel>>(0);
            builder.AddAttribute(1, "Data", _entity.Rules);
            builder.AddAttribute(2, "Pageable", true);
            builder.AddAttribute(3, "Sortable", true);
            builder.AddAttribute(4, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(5, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDetailItem));
            builder.AddAttribute(6, "EditMode", GridEditMode.Incell);
            builder.AddAttribute(7, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(0);
                export.AddAttribute(1, "FileName", "sap-rules-export");
                // Exports rows from all pages, not only the visible page.
                export.AddAttribute(2, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddAttribute(8, "GridToolBarTemplate", (RenderFragment)RenderRulesToolbar);
            builder.AddAttribute(9, "GridColumns", (RenderFragment)RenderRulesColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Add New is rendered only when editable. Export and search stay in both modes, and the
        /// spacer pushes them to the far end of the toolbar.
        /// </summary>
        private void RenderRulesToolbar(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(0);
                builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
                builder.AddAttribute(2, "Icon", FontIcon.Plus);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["ADDNEW"])));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(4, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<GridCommandButton>(5);
            // The ExcelExport command triggers the GridExcelExport declared in the grid's
            // GridExport fragment.
            builder.AddAttribute(6, "Command", "ExcelExport");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "i");
                content.AddAttribute(1, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                content.AddAttribute(2, "style", "color: green;");
                content.AddAttribute(3, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(8);
            builder.CloseComponent();
        }

        /// <summary>
        /// Three centered header groups. Each lookup column shows the Name whose Id matches the
        /// row's value and edits through a combo box over the same list. An unmatched or empty id
        /// yields null from ?.Name, so the cell shows blank.
        /// </summary>
        private void RenderRulesColumns(RenderTreeBuilder builder)
        {
            RenderColumnGroup(builder, 0, (string)_loc["PROGRESS_SELECTION"], columns =>
            {
                RenderColumn(columns, 0, "Sequence", (string)_loc["ORDER"]);
                RenderColumn(columns, 1, "LowHours", (string)_loc["LOW_HOURS"]);
                RenderColumn(columns, 2, "HighHours", (string)_loc["HIGH_HOURS"]);
                RenderColumn(columns, 3, "PreviousSapStatusId", (string)_loc["PREV_SAP_STATUS"],
                    context =>
                    {
                        // The grid passes the row as object, so it is cast back to the rule model
                        // before reading its ids.
                        var item = context as SatisfactoryProgressPolicyRuleEditModel;
                        return sapStatusList.FirstOrDefault(w => w.Id == item.PreviousSapStatusId)?.Name;
                    },
                    context => editor =>
                    {
                        var item = context as SatisfactoryProgressPolicyRuleEditModel;
                        // A null id means no Id attribute is rendered for in-cell editors; the
                        // edit writes directly to the row's PreviousSapStatusId.
                        RenderComboBox(editor, 0, null, sapStatusList, item.PreviousSapStatusId, value => item.PreviousSapStatusId = value, () => item.PreviousSapStatusId);
                    });
            });

            RenderColumnGroup(builder, 1, (string)_loc["PROGRESS_EVALUATION"], columns =>
            {
                RenderColumn(columns, 0, "MinimumGpa", (string)_loc["MINIMUM_GPA"]);
                RenderColumn(columns, 1, "MinimumPercentAttended", (string)_loc["MINIMUM_PERCENT_ATTENDED"]);
            });

            RenderColumnGroup(builder, 2, (string)_loc["ACTION_WHEN_FAILED"], columns =>
            {
                RenderColumn(columns, 0, "SetSapStatusWhenFailed", (string)_loc["SAP_STATUS"],
                    context =>
                    {
                        var item = context as SatisfactoryProgressPolicyRuleEditModel;
                        return sapStatusList.FirstOrDefault(w => w.Id == item.SetSapStatusWhenFailed)?.Name;
                    },
                    context => editor =>
                    {
                        var item = context as SatisfactoryProgressPolicyRuleEditModel;
                        RenderComboBox(editor, 0, null, sapStatusList, item.SetSapStatusWhenFailed, value => item.SetSapStatusWhenFailed = value, () => item.SetSapStatusWhenFailed);
                    });
                // Failure notifications are chosen from the same email definitions as the passing
                // notification.
                RenderColumn(columns, 1, "FailedNotificationTemplateId", (string)_loc["NOTIFICATION"],
                    context =>
                    {
                        var item = context as SatisfactoryProgressPolicyRuleEditModel;
                        return emailDefinitions.FirstOrDefault(w => w.Id == item.FailedNotificationTemplateId)?.Name;
                    },
                    context => editor =>
                    {
                        var item = context as SatisfactoryProgressPolicyRuleEditModel;
                        RenderComboBox(editor, 0, null, emailDefinitions, item.FailedNotificationTemplateId, value => item.FailedNotificationTemplateId = value, () => item.FailedNotificationTemplateId);
                    });
                // Student statuses here come only from the active and inactive status types
                // filtered in OnInitializedAsync.
                RenderColumn(columns, 2, "SetStudentStatusWhenFailed", (string)_loc["STUDENT_STATUS"],
                    context =>
                    {
                        var item = context as SatisfactoryProgressPolicyRuleEditModel;
                        return statusList.FirstOrDefault(w => w.Id == item.SetStudentStatusWhenFailed)?.Name;
                    },
                    context => editor =>
                    {
                        var item = context as SatisfactoryProgressPolicyRuleEditModel;
                        RenderComboBox(editor, 0, null, statusList, item.SetStudentStatusWhenFailed, value => item.SetStudentStatusWhenFailed = value, () => item.SetStudentStatusWhenFailed);
                    });
                RenderColumn(columns, 3, "Comment", (string)_loc["COMMENT"]);
            });
        }

        /// <summary>
        /// Chooses the notification and the SAP status used when a student passes. Each label's for
        /// value equals the Id given to its combo box.
        /// </summary>
        private void RenderPassingGroup(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Field", "PassedNotificationTemplateId");
            builder.AddAttribute(2, "Template", (RenderFragment)(template =>
            {
                RenderFieldLabel(template, 0, "passedTemplateId", $"{_loc["NOTIFICATION_TO_SEND_WHEN_PASSING"]}");
                template.OpenElement(1, "div");
                template.AddAttribute(2, "class", "k-form-field-wrap");
                RenderComboBox(template, 3, "passedTemplateId", emailDefinitions, _entity.PassedNotificationTemplateId, value => _entity.PassedNotificationTemplateId = value, () => _entity.PassedNotificationTemplateId);
                template.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(3);
            builder.AddAttribute(4, "Field", "PassedSapStatusId");
            builder.AddAttribute(5, "Template", (RenderFragment)(template =>
            {
                RenderFieldLabel(template, 0, "passStatusId", $"{_loc["STATUS_TO_USE_FOR_SAP_PASSING"]}");
                template.OpenElement(1, "div");
                template.AddAttribute(2, "class", "k-form-field-wrap");
                RenderComboBox(template, 3, "passStatusId", sapStatusList, _entity.PassedSapStatusId, value => _entity.PassedSapStatusId = value, () => _entity.PassedSapStatusId);
                template.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// ActiveItemSwitch receives the whole model and returns a model through ItemChanged. That
        /// model replaces _entity, so later renders and SaveItem use the returned instance.
        /// </summary>
        private void RenderActiveSwitch(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddContent(1, (string)_loc["IS_THIS_ITEM_ACTIVE"]);
            builder.CloseElement();
            builder.OpenComponent<ActiveItemSwitch<SatisfactoryProgressPolicyEditModel>>(2);
            builder.AddAttribute(3, "Item", _entity);
            builder.AddAttribute(4, "ItemChanged", EventCallback.Factory.Create<SatisfactoryProgressPolicyEditModel>(this, value => _entity = value));
            builder.CloseComponent();
        }

        /// <summary>
        /// Cancel from the button bar reuses OnClear, so it leaves without saving.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(0);
            builder.AddAttribute(1, "isReadonly", isReadonly);
            builder.AddAttribute(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because it reads no component state; forId should equal the Id of the editor it
        /// labels, e.g. "basis" for the radio group.
        /// </summary>
        private static void RenderFieldLabel(RenderTreeBuilder builder, int sequence, string forId, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", forId);
            builder.AddAttribute(2, "class", "k-label k-form-label");
            builder.AddContent(3, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the text in a small element under the editor, inside its own region.
        /// </summary>
        private static void RenderHint(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "small");
            builder.AddContent(2, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// setValue is wrapped in an EventCallback with this component as receiver, so the
        /// component re-renders after each change. Enabled follows isReadonly.
        /// </summary>
        private void RenderDecimalBox(RenderTreeBuilder builder, int sequence, string id, decimal max, decimal value, Action<decimal> setValue, Expression<Func<decimal>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikNumericTextBox<decimal>>(0);
            builder.AddAttribute(1, "Id", id);
            builder.AddAttribute(2, "Max", max);
            builder.AddAttribute(3, "Enabled", !isReadonly);
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<decimal>(this, setValue));
            builder.AddAttribute(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// TextField is always Name and ValueField always Id, so every item type passed in must
        /// expose both; TValue is the type of the bound property. The combo box receives no Enabled
        /// setting.
        /// </summary>
        private void RenderComboBox<TItem, TValue>(RenderTreeBuilder builder, int sequence, string? id, IEnumerable<TItem> data, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikComboBox<TItem, TValue>>(0);
            // Id is only needed when a label points at the editor; grid editors pass null.
            if (id != null)
            {
                builder.AddAttribute(1, "Id", id);
            }
            builder.AddAttribute(2, "Data", data);
            builder.AddAttribute(3, "TextField", "Name");
            builder.AddAttribute(4, "ValueField", "Id");
            builder.AddAttribute(5, "Width", "100%");
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// A GridColumn given child Columns becomes a multi-column header; the title is centered
        /// over its children.
        /// </summary>
        private static void RenderColumnGroup(RenderTreeBuilder builder, int sequence, string title, RenderFragment columns)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Center);
            builder.AddAttribute(2, "Title", title);
            builder.AddAttribute(3, "Columns", columns);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Without displayText the grid shows the raw field value, and without editorTemplate it
        /// uses its default editor for the field's type.
        /// </summary>
        private static void RenderColumn(RenderTreeBuilder builder, int sequence, string field, string title,
            Func<object, string?>? displayText = null, RenderFragment<object>? editorTemplate = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "Title", title);
            if (displayText != null)
            {
                // Wraps the looked-up text, which may be null, in a span for each cell.
                builder.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
                {
                    cell.OpenElement(0, "span");
                    cell.AddContent(1, displayText(context));
                    cell.CloseElement();
                }));
            }
            if (editorTemplate != null)
            {
                builder.AddAttribute(4, "EditorTemplate", editorTemplate);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Unsaved edits held in _entity are dropped when leaving.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Loads the entity first, then the lookup lists. The lists start empty, so lookup cells
        /// and combo boxes have nothing to show until each request completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (id == 0)
            {
                _entity = new SatisfactoryProgressPolicyEditModel();
            }
            else
            {
                _entity = await _satisfactoryProgressPolicyService.GetAsync(id);
                // Sorting before numbering makes the grid start in Sequence order, with
                // ViewModelIds following that order.
                _entity.Rules = _entity.Rules.OrderBy(o => o.Sequence).ToList();

                foreach (var item in _entity.Rules)
                {
                    item.ViewModelId = _detailId++;
                }
            }

            // Basis options are built locally and localized; the radio group stores the Code
            // letter, not an Id.
            sapBasisList = new List<SelectOptionModel>
            {
                new SelectOptionModel { Code = "C", Name = _loc["CREDIT_HOURS"] },
                new SelectOptionModel { Code = "A", Name = _loc["ATTENDANCE_HOURS"]},
                new SelectOptionModel { Code = "H", Name = _loc["COURSE_CLOCK_HOURS"] }
            };

            // Uses the named client "SystemConfigurationAPI" and keeps only statuses whose type
            // equals the active or inactive type constants, sorted by name.
            var statusesResponse = await _httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<List<StatusModel>>($"Statuses");
            statusList = statusesResponse
                .Where(w => w.StatusTypeId == Constants.ActiveStatusTypeId || w.StatusTypeId == Constants.InactiveStatusTypeId)
                .Select(s => new SelectOptionModel
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).OrderBy(o => o.Name).ToList();

            // SAP statuses come from the "AcademicsAPI" client and are all kept, sorted by name.
            var sapStatusResponse = await _httpClientFactory.CreateClient("AcademicsAPI").GetFromJsonAsync<List<StatusModel>>($"ReferenceTypes/SapStatuses");
            sapStatusList = sapStatusResponse
                .Select(s => new SelectOptionModel
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).OrderBy(o => o.Name).ToList();

            // Sorted by name for both the failure and passing notification pickers.
            var response = await _emailDefinitionService.GetListAsync();
            emailDefinitions = response.OrderBy(o => o.Name).ToList();
        }

        /// <summary>
        /// Finds the stored row whose ViewModelId equals the edited item's and copies ten editable
        /// fields onto it. If nothing matches, the edit is dropped silently. ViewModelId and
        /// SatisfactoryProgressPolicyId are not copied, and a new editable field on the rule model
        /// must be added here to survive an edit.
        /// </summary>
        void UpdateDetailItem(GridCommandEventArgs args)
        {
            var inEdit = args.Item as SatisfactoryProgressPolicyRuleEditModel;
            var updated = _entity.Rules.FirstOrDefault(w => w.ViewModelId == inEdit.ViewModelId);

            if (updated != null)
            {
                updated.Sequence = inEdit.Sequence;
                updated.LowHours = inEdit.LowHours;
                updated.HighHours = inEdit.HighHours;
                updated.MinimumGpa = inEdit.MinimumGpa;
                updated.MinimumPercentAttended = inEdit.MinimumPercentAttended;
                updated.PreviousSapStatusId = inEdit.PreviousSapStatusId;
                updated.SetStudentStatusWhenFailed = inEdit.SetStudentStatusWhenFailed;
                updated.SetSapStatusWhenFailed = inEdit.SetSapStatusWhenFailed;
                updated.FailedNotificationTemplateId = inEdit.FailedNotificationTemplateId;
                updated.Comment = inEdit.Comment;
            }
        }

        private void HandleAddNewClick()
        {
            // Works on a copy and assigns a new list at the end, so the grid receives a new
            // collection reference.
            var newItems = _entity.Rules.ToList();
            // New rules go 10 past the current highest Sequence, e.g. 10, 20, 35 gives 45; an
            // empty list gives 10.
            var maxSeq = newItems.Any() ? newItems.Max(m => m.Sequence) : 0;

            // SatisfactoryProgressPolicyId is 0 when the policy itself is still new.
            newItems.Add(new SatisfactoryProgressPolicyRuleEditModel
            {
                Sequence = maxSeq + 10,
                SatisfactoryProgressPolicyId = _entity.Id,
                ViewModelId = _detailId++
            });

            _entity.Rules = newItems.ToList();
        }

        /// <summary>
        /// A positive Id updates and anything else adds, so id 0 from the route always creates a
        /// new policy.
        /// </summary>
        private async Task SaveItem()
        {
            HttpResponseMessage response;

            if (_entity.Id > 0)
            {
                response = await _satisfactoryProgressPolicyService.UpdateAsync(_entity);
            }
            else
            {
                response = await _satisfactoryProgressPolicyService.AddAsync(_entity);
            }

            // Only 200 and 201 count as success; any other code, such as 400, shows the error with
            // the status name, e.g. "BadRequest".
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["POLICY_SAVED"]);
                // Navigation happens only on success, so a failed save leaves the user's edits on
                // screen.
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                notifier.ShowError($"{_loc["SAVE_FAILED"]} {_loc["STATUS_CODE"]} {response.StatusCode}");
            }
        }

    }
}
