/*
 * Builds the student enrollment transfer page by hand with RenderTreeBuilder: a scrolling
 * container holding one card whose body is a form bound to programTransferEntity, followed by a
 * style block. BuildRenderTree hands off to RenderCardContent, which hands off to
 * RenderTransferForm. That form lays out four groups (current enrollment, transfer target,
 * transfer method, reason and comments) plus Save and Cancel buttons. Each group, item and label
 * is wrapped in its own region by a few shared building blocks, so child sequence numbers can
 * restart at zero. Most inputs write straight into programTransferEntity, but the catalog and
 * program pickers go through change handlers that reload the dependent lists.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using WelreVio.Sis.Academics.Components.GradeLevels;
using WelreVio.Sis.Academics.Components.Shifts;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{id:int}/enrollment/transfer")]
    public partial class StudentEnrollmentTransfer
    {
        /// <summary>
        /// Emitted after the card so disabled Kendo widgets stay nearly opaque and ignore pointer
        /// events. The inner text of disabled inputs keeps full colour, pointer events and a
        /// selection colour, so the read-only current-enrollment values stay readable and
        /// selectable.
        /// </summary>
        private const string DisabledInputStyles =
            "<style>\n" +
            "    .k-state-disabled,\n" +
            "    .k-disabled,\n" +
            "    .k-widget[disabled],\n" +
            "    .k-disabled {\n" +
            "        outline: none;\n" +
            "        cursor: default;\n" +
            "        opacity: 0.90;\n" +
            "        pointer-events: none;\n" +
            "        box-shadow: none;\n" +
            "    }\n" +
            "\n" +
            "        .k-input-inner.k-disabled,\n" +
            "        .k-disabled > .k-input-inner,\n" +
            "        input.k-textbox[disabled] {\n" +
            "            pointer-events: initial;\n" +
            "            color: #000;\n" +
            "            opacity: 1;\n" +
            "            cursor: pointer;\n" +
            "        }\n" +
            "\n" +
            "    .k-input-inner[disabled]::selection {\n" +
            "        color: #fff;\n" +
            "        background-color: #ff6358;\n" +
            "    }\n" +
            "</style>";

        /// <summary>
        /// Sequence numbers are literals so the diff matches the same frames on every render. A
        /// number that changed between renders would make Blazor rebuild the subtree instead of
        /// updating it. Every Open call is closed in reverse order before the style markup is
        /// added.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "style", "height: calc(100vh - 12em); overflow-y: auto;");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "pb-2");
            builder.OpenComponent<TelerikCard>(6);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The style block is a sibling of the outer div at sequence 8. It applies by selector,
            // so its place in the DOM does not change its effect.
            builder.AddMarkupContent(8, DisabledInputStyles);
        }

        /// <summary>
        /// Runs as the card's ChildContent fragment with its own builder, so its sequence numbers
        /// are independent of BuildRenderTree's.
        /// </summary>
        private void RenderCardContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(0, "span");
                header.AddAttribute(1, "class", "h6");
                header.AddContent(2, (string)_loc["TRANSFER_ENROLLMENT"]);
                header.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<CardBody>(2);
            // The body fragment is a method group, so the form is rebuilt from the current field
            // values each time the card renders.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderTransferForm);
            builder.CloseComponent();
        }

        /// <summary>
        /// OnValidSubmit fires only after the DataAnnotationsValidator passes.
        /// HandleSaveProgramEdit therefore is not called while the model fails its annotations, and
        /// failures are listed by the validation summary.
        /// </summary>
        private void RenderTransferForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.OpenComponent<TelerikForm>(1);
            // The form binds to whatever object programTransferEntity holds at render time.
            // OnInitializedAsync replaces that object after its first await, so early renders show
            // an empty model until loading finishes.
            builder.AddComponentParameter(2, "Model", programTransferEntity);
            builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveProgramEdit));
            builder.AddComponentParameter(4, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            // Each group gets its own sequence 0 to 3. Because every group opens a region, the
            // items inside it can number from 0 again without clashing.
            builder.AddComponentParameter(5, "FormItems", (RenderFragment)(items =>
            {
                RenderCurrentEnrollmentGroup(items, 0);
                RenderTransferToGroup(items, 1);
                RenderTransferMethodGroup(items, 2);
                RenderCommentsGroup(items, 3);
            }));
            builder.AddComponentParameter(6, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.CloseComponent();
            builder.CloseElement();
        }

        #region Form groups

        /// <summary>
        /// Reads from entity, the loaded student details, rather than from programTransferEntity.
        /// These three disabled boxes keep showing the pre-transfer catalog, program and campus
        /// while the user edits the target fields.
        /// </summary>
        private void RenderCurrentEnrollmentGroup(RenderTreeBuilder builder, int sequence)
        {
            RenderFormGroup(builder, sequence, "CURRENT_ENROLLMENT", group =>
            {
                RenderReadOnlyItem(group, 0, "CatalogName", "catalogId", "/settings/config/{instid}/academics/catalogs", "CATALOG",
                    entity.CatalogName, value => entity.CatalogName = value, () => entity.CatalogName);
                RenderReadOnlyItem(group, 1, "ProgramName", "programId", "/settings/config/{instid}/academics/programs", "PROGRAM",
                    entity.ProgramName, value => entity.ProgramName = value, () => entity.ProgramName);
                RenderReadOnlyItem(group, 2, "CampusName", "campusId", "/settings/config/{instid}/institution/campuses", "CAMPUS",
                    entity.CampusName, value => entity.CampusName = value, () => entity.CampusName);
            });
        }

        /// <summary>
        /// The pickers cascade. Program is enabled only when CatalogId is not 0, and campus only
        /// when ProgramId is not 0. For example, choosing no catalog makes HandleCatalogChange set
        /// ProgramId and CampusId to 0, so on the next render both dependent pickers are disabled.
        /// </summary>
        private void RenderTransferToGroup(RenderTreeBuilder builder, int sequence)
        {
            RenderFormGroup(builder, sequence, "TRANSFER_TO", group =>
            {
                RenderFormItem(group, 0, "CatalogId", template: template =>
                {
                    RenderSetupLabel(template, 0, "CatalogId", "/settings/config/{instid}/academics/catalogs", $"{_loc["CATALOG"]} *");
                    template.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(1);
                    template.AddComponentParameter(2, "Data", _catalogsData);
                    template.AddComponentParameter(3, "Id", "CatalogId");
                    template.AddComponentParameter(4, "Value", programTransferEntity.CatalogId);
                    // Goes through HandleCatalogChange rather than a plain assignment. That
                    // reloads the catalog's program list and resets ProgramId to 0 when the
                    // current program is not in the new catalog.
                    template.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => HandleCatalogChange(value)));
                    template.AddComponentParameter(6, "ValueExpression", (Expression<Func<int>>)(() => programTransferEntity.CatalogId));
                    template.AddComponentParameter(7, "TextField", "Name");
                    template.AddComponentParameter(8, "ValueField", "Id");
                    template.AddComponentParameter(9, "Width", "100%");
                    template.CloseComponent();
                });

                RenderFormItem(group, 1, "ProgramId", template: template =>
                {
                    RenderSetupLabel(template, 0, "ProgramId", "/settings/config/{instid}/academics/programs", $"{_loc["PROGRAM"]} *");
                    // Data comes from catalogProgramsList, which HandleCatalogChange fills with
                    // the catalog's active programs plus the currently selected one.
                    template.OpenComponent<TelerikMultiColumnComboBox<CatalogProgramModel, int>>(1);
                    template.AddComponentParameter(2, "Data", catalogProgramsList);
                    template.AddComponentParameter(3, "Id", "ProgramId");
                    template.AddComponentParameter(4, "Enabled", programTransferEntity.CatalogId != 0);
                    // Two callbacks are wired. ValueChanged stores the id at once, while OnChange
                    // runs HandleProgramChange to pick a default fee schedule and load the
                    // program's campuses. The handler ignores a null value.
                    template.AddComponentParameter(5, "OnChange", EventCallback.Factory.Create<object>(this, HandleProgramChange));
                    template.AddComponentParameter(6, "TextField", "Name");
                    // The bound value is the program id, not the catalog-program row id.
                    // HandleProgramChange keeps the row id separately in
                    // _selectedCatalogProgramId.
                    template.AddComponentParameter(7, "ValueField", "ProgramId");
                    template.AddComponentParameter(8, "Width", "100%");
                    template.AddComponentParameter(9, "Value", programTransferEntity.ProgramId);
                    template.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => programTransferEntity.ProgramId = value));
                    template.AddComponentParameter(11, "ValueExpression", (Expression<Func<int>>)(() => programTransferEntity.ProgramId));
                    // The drop-down shows two columns, the localized name and the code, at fixed
                    // widths.
                    template.AddComponentParameter(12, "MultiColumnComboBoxColumns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<MultiColumnComboBoxColumn>(0);
                        columns.AddComponentParameter(1, "Width", "300px");
                        columns.AddComponentParameter(2, "Field", "Name");
                        columns.AddComponentParameter(3, "Title", (string)_loc["NAME"]);
                        columns.CloseComponent();

                        columns.OpenComponent<MultiColumnComboBoxColumn>(4);
                        columns.AddComponentParameter(5, "Width", "110px");
                        columns.AddComponentParameter(6, "Field", "Code");
                        columns.AddComponentParameter(7, "Title", (string)_loc["CODE"]);
                        columns.CloseComponent();
                    }));
                    template.CloseComponent();
                });

                RenderFormItem(group, 2, "CampusId", template: template =>
                {
                    RenderSetupLabel(template, 0, "CampusId", "/settings/config/{instid}/institution/campuses", $"{_loc["CAMPUS"]} *");
                    template.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(1);
                    // _campusesData holds the selected program's active campuses sorted by name,
                    // filled by HandleProgramChange. It stays empty until a program has been
                    // resolved.
                    template.AddComponentParameter(2, "Data", _campusesData);
                    template.AddComponentParameter(3, "Id", "CampusId");
                    template.AddComponentParameter(4, "Enabled", programTransferEntity.ProgramId != 0);
                    template.AddComponentParameter(5, "TextField", "Name");
                    template.AddComponentParameter(6, "ValueField", "Id");
                    template.AddComponentParameter(7, "Width", "100%");
                    template.AddComponentParameter(8, "Value", programTransferEntity.CampusId);
                    template.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => programTransferEntity.CampusId = value));
                    template.AddComponentParameter(10, "ValueExpression", (Expression<Func<int>>)(() => programTransferEntity.CampusId));
                    template.CloseComponent();
                });

                RenderFormItem(group, 3, "StartTermId", colSpan: 2, template: template =>
                {
                    // Passing null for forId leaves SetupLabel without a For parameter. The term
                    // combo box here is given no Id either.
                    RenderSetupLabel(template, 0, null, "/settings/config/{instid}/academics/terms", $"{_loc["START_TERM"]}*");
                    // Term, shift and grade level use shared required combo boxes that supply
                    // their own data. This page only passes the selected value and writes changes
                    // back to the model.
                    template.OpenComponent<TermRequiredComboBox>(1);
                    template.AddComponentParameter(2, "Width", "100%");
                    template.AddComponentParameter(3, "SelectedValue", programTransferEntity.StartTermId);
                    template.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, (int value) => programTransferEntity.StartTermId = value));
                    template.CloseComponent();
                });

                RenderFormItem(group, 4, "ShiftId", template: template =>
                {
                    RenderSetupLabel(template, 0, null, "/settings/config/0/academics/shifts", $"{_loc["SHIFT"]}*");
                    template.OpenComponent<ShiftRequiredComboBox>(1);
                    template.AddComponentParameter(2, "SelectedValue", programTransferEntity.ShiftId);
                    template.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, (int value) => programTransferEntity.ShiftId = value));
                    template.CloseComponent();
                });

                RenderFormItem(group, 5, "FeeScheduleId", colSpan: 2, template: template =>
                {
                    RenderSetupLabel(template, 0, "feeschedid", "/settings/config/{instid}/studentaccounts/feeschedules", _loc["FEE_SCHEDULE"]);
                    // The value type is int? so the schedule can be empty. HandleCatalogChange
                    // sets it to null when the catalog is cleared, and HandleProgramChange may
                    // fill in a default.
                    template.OpenComponent<TelerikComboBox<FeeScheduleListModel, int?>>(1);
                    template.AddComponentParameter(2, "Data", _feeSchedulesData);
                    template.AddComponentParameter(3, "Id", "feeschedid");
                    template.AddComponentParameter(4, "TextField", "Name");
                    template.AddComponentParameter(5, "ValueField", "Id");
                    template.AddComponentParameter(6, "Width", "100%");
                    template.AddComponentParameter(7, "Value", programTransferEntity.FeeScheduleId);
                    template.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => programTransferEntity.FeeScheduleId = value));
                    template.AddComponentParameter(9, "ValueExpression", (Expression<Func<int?>>)(() => programTransferEntity.FeeScheduleId));
                    template.CloseComponent();
                });

                // These items pass only a field and a label, so the form renders its default
                // editor for that property of programTransferEntity.
                RenderFormItem(group, 6, "DateEnrolled", labelText: _loc["DATE_ENROLLED"]);
                RenderFormItem(group, 7, "ExpectedStartDate", labelText: _loc["EXPECTED_START_DATE"]);

                RenderFormItem(group, 8, "GradeLevelId", colSpan: 2, template: template =>
                {
                    RenderSetupLabel(template, 0, null, "/settings/config/{instid}/academics/gradelevels", $"{_loc["GRADE_LEVEL"]}*");
                    template.OpenComponent<GradeLevelRequiredComboBox>(1);
                    template.AddComponentParameter(2, "SelectedValue", programTransferEntity.GradeLevelId);
                    template.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, (int value) => programTransferEntity.GradeLevelId = value));
                    template.CloseComponent();
                });

                RenderFormItem(group, 9, "ExpectedCompletionDate", labelText: _loc["EXPECTED_COMPLETION_DATE"]);
            });
        }

        private void RenderTransferMethodGroup(RenderTreeBuilder builder, int sequence)
        {
            RenderFormGroup(builder, sequence, "TRANSFER_METHOD", group =>
            {
                // The radio options come from _transferMethods: Id 0 updates the existing
                // enrollment record and Id 1 creates a new one. The choice is stored in
                // CreateNewStudentEnrollmentRecordId.
                RenderFormItem(group, 0, "CreateNewStudentEnrollmentRecord", colSpan: 2, template: template =>
                {
                    template.OpenComponent<TelerikRadioGroup<SelectOptionModel, int>>(0);
                    template.AddComponentParameter(1, "Layout", RadioGroupLayout.Vertical);
                    template.AddComponentParameter(2, "Data", _transferMethods);
                    template.AddComponentParameter(3, "ValueField", "Id");
                    template.AddComponentParameter(4, "TextField", "Name");
                    template.AddComponentParameter(5, "Value", programTransferEntity.CreateNewStudentEnrollmentRecordId);
                    template.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => programTransferEntity.CreateNewStudentEnrollmentRecordId = value));
                    template.AddComponentParameter(7, "ValueExpression", (Expression<Func<int>>)(() => programTransferEntity.CreateNewStudentEnrollmentRecordId));
                    template.CloseComponent();
                });

                // The two status pickers are rendered only while CreateNewStudentEnrollmentRecord
                // is true. Otherwise they are left out of the form entirely, not just disabled.
                if (programTransferEntity.CreateNewStudentEnrollmentRecord == true)
                {
                    // The number argument is matched against StatusTypeId to filter statusesList,
                    // so each picker offers only statuses of its own type.
                    RenderStatusItem(group, 1, "CurrentStudentNewStatusId", "SET_CURRENT_ENROLLMENT_RECORD_STATUS_TO", 65,
                        programTransferEntity.CurrentStudentNewStatusId,
                        value => programTransferEntity.CurrentStudentNewStatusId = value,
                        () => programTransferEntity.CurrentStudentNewStatusId);

                    RenderStatusItem(group, 2, "NewStudentStatusId", "SET_NEW_ENROLLMENT_RECORD_STATUS_TO", 35,
                        programTransferEntity.NewStudentStatusId,
                        value => programTransferEntity.NewStudentStatusId = value,
                        () => programTransferEntity.NewStudentStatusId);
                }
            });
        }

        private void RenderCommentsGroup(RenderTreeBuilder builder, int sequence)
        {
            RenderFormGroup(builder, sequence, "CHANGE_REASON_AND_COMMENTS", group =>
            {
                // Comment has no template, so the form supplies its default editor, spanning two
                // of the group's three columns.
                RenderFormItem(group, 0, "Comment", labelText: _loc["COMMENT"], colSpan: 2);

                RenderFormItem(group, 1, "DateEffective", template: template =>
                {
                    template.OpenElement(0, "label");
                    template.AddAttribute(1, "class", "k-label k-form-label");
                    template.AddAttribute(2, "for", "dateEffective");
                    template.AddContent(3, (string)_loc["DATE_EFFECTIVE"]);
                    template.CloseElement();

                    // Value is bound to DateEffective, which OnInitializedAsync sets to the
                    // current time. DefaultValue passes DateTime.Now to the picker as well.
                    template.OpenComponent<TelerikDateTimePicker<DateTimeOffset>>(4);
                    template.AddComponentParameter(5, "DefaultValue", DateTime.Now);
                    template.AddComponentParameter(6, "Id", "dateEffective");
                    template.AddComponentParameter(7, "Value", programTransferEntity.DateEffective);
                    template.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset>(this, (DateTimeOffset value) => programTransferEntity.DateEffective = value));
                    template.AddComponentParameter(9, "ValueExpression", (Expression<Func<DateTimeOffset>>)(() => programTransferEntity.DateEffective));
                    template.CloseComponent();
                });
            });
        }

        /// <summary>
        /// Save is a submit button, so it triggers validation and then OnValidSubmit. Cancel is a
        /// plain button, so it skips validation and leaves the page through
        /// HandleCancelProgramEdit, discarding unsaved edits.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddComponentParameter(1, "ButtonType", ButtonType.Submit);
            builder.AddComponentParameter(2, "ThemeColor", "primary");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["SAVE"])));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(4);
            builder.AddComponentParameter(5, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelProgramEdit));
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["CANCEL"])));
            builder.CloseComponent();
        }

        #endregion

        #region Building blocks

        /// <summary>
        /// Wraps the group in a region keyed by the caller's sequence, giving the group's own
        /// frames a fresh numbering. Every group uses three columns with 20px spacing and a
        /// localized title looked up by labelKey.
        /// </summary>
        private void RenderFormGroup(RenderTreeBuilder builder, int sequence, string labelKey, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormGroup>(0);
            builder.AddComponentParameter(1, "Columns", 3);
            builder.AddComponentParameter(2, "ColumnSpacing", "20px");
            builder.AddComponentParameter(3, "LabelText", (string)_loc[labelKey]);
            builder.AddComponentParameter(4, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Optional arguments become parameters only when supplied, so FormItem keeps its own
        /// defaults for anything omitted. The skipped sequence numbers are harmless because
        /// sequence values only need to be fixed per call site, not contiguous.
        /// </summary>
        private static void RenderFormItem(RenderTreeBuilder builder, int sequence, string field,
            string labelText = null, int? colSpan = null, bool? enabled = null, RenderFragment template = null)
        {
            // The region lets callers pass any small sequence, including 0 for the first item of
            // each group, without the numbers inside colliding.
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            if (enabled.HasValue)
            {
                builder.AddComponentParameter(1, "Enabled", enabled.Value);
            }
            if (colSpan.HasValue)
            {
                builder.AddComponentParameter(2, "ColSpan", colSpan.Value);
            }
            builder.AddComponentParameter(3, "Field", field);
            if (labelText != null)
            {
                builder.AddComponentParameter(4, "LabelText", labelText);
            }
            if (template != null)
            {
                builder.AddComponentParameter(5, "Template", template);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the field label through SetupLabel, passing the settings route for that field's
        /// setup data. For is set only when forId is not null, so the label can be used without
        /// pointing at an input.
        /// </summary>
        private static void RenderSetupLabel(RenderTreeBuilder builder, int sequence, string forId, string route, string name)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SetupLabel>(0);
            if (forId != null)
            {
                builder.AddComponentParameter(1, "For", forId);
            }
            builder.AddComponentParameter(2, "Route", route);
            builder.AddComponentParameter(3, "Name", name);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows a string as a disabled text box. The item and the text box are both disabled, and
        /// ValueChanged and ValueExpression are still passed so the text box is bound like an
        /// editable field.
        /// </summary>
        private void RenderReadOnlyItem(RenderTreeBuilder builder, int sequence, string field, string inputId, string route, string labelKey,
            string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
        {
            // Localized once and reused for both the FormItem label text and the SetupLabel name,
            // so the two always show the same text.
            string label = _loc[labelKey];

            RenderFormItem(builder, sequence, field, labelText: label, enabled: false, template: template =>
            {
                RenderSetupLabel(template, 0, inputId, route, label);
                template.OpenComponent<TelerikTextBox>(1);
                template.AddComponentParameter(2, "Id", inputId);
                template.AddComponentParameter(3, "Enabled", false);
                template.AddComponentParameter(4, "Value", value);
                template.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
                template.AddComponentParameter(6, "ValueExpression", valueExpression);
                template.CloseComponent();
            });
        }

        /// <summary>
        /// Builds a required status picker spanning two columns. The visible label is plain markup
        /// with a trailing asterisk rather than a SetupLabel.
        /// </summary>
        private void RenderStatusItem(RenderTreeBuilder builder, int sequence, string field, string labelKey, int statusTypeId,
            int? value, Action<int?> valueChanged, Expression<Func<int?>> valueExpression)
        {
            RenderFormItem(builder, sequence, field, colSpan: 2, template: template =>
            {
                template.OpenElement(0, "label");
                template.AddAttribute(1, "class", "k-label k-form-label");
                template.AddAttribute(2, "for", "feeschedid");
                template.AddContent(3, (string)_loc[labelKey]);
                template.AddContent(4, " *");
                template.CloseElement();

                template.OpenComponent<TelerikComboBox<StatusModel, int?>>(5);
                // Where is lazy, so the filter runs whenever the combo box enumerates its data. It
                // therefore reflects the statusesList loaded in OnInitializedAsync, even though
                // the lambda captures statusTypeId.
                template.AddComponentParameter(6, "Data", statusesList.Where(x => x.StatusTypeId == statusTypeId));
                template.AddComponentParameter(7, "Enabled", programTransferEntity.CreateNewStudentEnrollmentRecord);
                template.AddComponentParameter(8, "Id", "newstatusid");
                template.AddComponentParameter(9, "TextField", "Name");
                template.AddComponentParameter(10, "ValueField", "Id");
                template.AddComponentParameter(11, "Width", "100%");
                template.AddComponentParameter(12, "Value", value);
                template.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<int?>(this, valueChanged));
                template.AddComponentParameter(14, "ValueExpression", valueExpression);
                template.CloseComponent();
            });
        }

        #endregion
    }
}
