/*
 * Renders a page that adds a new enrollment for one student. It shows the student's current
 * catalog, program and campus as read-only text beside an editable form for the new enrollment. On
 * initialization it loads the student's details and then the option lists, and seeds the form
 * model from the current enrollment. It then runs the catalog and program change handlers once so
 * the dependent lists are filled and stale selections are cleared. Catalog, program and campus
 * cascade: a catalog change reloads its programs, and a program change picks a fee schedule and
 * reloads campuses. Save posts the model and, on success, navigates to the enrollment page for the
 * id in the response.
 */
using WelreVio.Sis.Academics.Components.GradeLevels;
using WelreVio.Sis.Academics.Components.Shifts;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.Users;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentsService;
using IAdvisorsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IAdvisorsService;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics
{
    /// <summary>
    /// The int constraint means only numeric segments match this route; the value binds to id,
    /// which RefreshDetails uses to load the student.
    /// </summary>
    [Route("/students/{id:int}/enrollment/new")]
    [Layout(typeof(StudentLayout))]
    public class StudentEnrollmentAddNew : ComponentBase
    {
        [Parameter]
        public int id { get; set; }

        /// <summary>
        /// Supplied by an ancestor component; HandleSaveProgramEdit uses it to show the success or
        /// failure message.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = default!;

        /// <summary>
        /// Cascaded from an ancestor; in this component it is only read to disable the
        /// post-secondary education combo box.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; } = false;

        [Inject]
        private IProgramsService _programService { get; set; } = default!;

        [Inject]
        private ICatalogsService _catalogService { get; set; } = default!;

        [Inject]
        private IAdvisorsService advisorsService { get; set; } = default!;

        [Inject]
        private IStatusesService statusesService { get; set; } = default!;

        [Inject]
        private NavigationManager navigationManager { get; set; } = default!;

        /// <summary>
        /// RefreshDetails casts this to IJSInProcessRuntime, so the page works only where the
        /// injected runtime implements that interface; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        [Inject]
        IJSRuntime JSRuntime { get; set; } = default!;

        [Inject]
        private IFeeSchedulesService _feeService { get; set; } = default!;

        [Inject]
        private IDataEntityCustomFieldValuesService _customFieldValueService { get; set; } = default!;

        [Inject]
        private IDataEntityCustomFieldDefinitionsService _customFieldDefinitionService { get; set; } = default!;

        [Inject]
        private IStudentsService _studentService { get; set; } = default!;

        /// <summary>
        /// The named "AdmissionsAPI" client supplies both the catalog list and the per-program
        /// campus list.
        /// </summary>
        [Inject]
        IHttpClientFactory _httpClientFactory { get; set; } = default!;

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc{ get; set; } = default!;

        /// <summary>
        /// CSS markup emitted after the card. Disabled widgets get no outline, no shadow, slight
        /// dimming and no pointer events. The inner input of a disabled text box gets pointer
        /// events back, full opacity and black text, so the read-only current-enrollment values
        /// stay readable. The last rule styles selected text inside a disabled input.
        /// </summary>
        private const string DisabledFieldStyles = "<style>\n    .k-state-disabled,\n    .k-disabled,\n    .k-widget[disabled],\n    .k-disabled {\n        outline: none;\n        cursor: default;\n        opacity: 0.90;\n        pointer-events: none;\n        box-shadow: none;\n    }\n\n        .k-input-inner.k-disabled,\n        .k-disabled > .k-input-inner,\n        input.k-textbox[disabled] {\n            pointer-events: initial;\n            color: #000;\n            opacity: 1;\n            cursor: pointer;\n        }\n\n    .k-input-inner[disabled]::selection {\n        color: #fff;\n        background-color: #ff6358;\n    }\n</style>";

        /// <summary>
        /// Current student details, replaced by RefreshDetails; they feed the read-only fields and
        /// seed newEnrollmentEntity.
        /// </summary>
        StudentDetailModel entity { get; set; } = new StudentDetailModel();
        PersonEditModel personEntity { get; set; } = new PersonEditModel();
        private bool showProgramEdit { get; set; }

        /// <summary>
        /// Form model. OnInitializedAsync replaces this instance and the change handlers mutate it
        /// in place; the form only binds to the replacement on the next render.
        /// </summary>
        NewStudentEnrollmentModel newEnrollmentEntity { get; set; } = new NewStudentEnrollmentModel();

        /// <summary>
        /// Fee schedule options loaded by GetFeeSchedules, which runs after entity is loaded.
        /// </summary>
        FeeScheduleListModel[] _feeSchedulesData { get; set; } = System.Array.Empty<FeeScheduleListModel>();

        List<KeyValuePair<string, string>> _enrollmentLevels { get; set; } = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Status options for a new enrollment, loaded once during initialization.
        /// </summary>
        List<StatusModel> statusList { get; set; } = new List<StatusModel>();

        /// <summary>
        /// Catalog options from the admissions API; they stay empty until initialization reaches
        /// that call.
        /// </summary>
        List<ReferenceItemModel> _catalogsData { get; set; } = new List<ReferenceItemModel>();

        /// <summary>
        /// Builds the page by hand: a padded div, a scrolling container sized to the viewport minus
        /// 12em, and a card with a localized header and the enrollment form as its body. Each
        /// nested RenderFragment gets its own builder, so its sequence numbers restart at 0 without
        /// clashing with the outer ones.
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
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddComponentParameter(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "span");
                    header.AddAttribute(1, "class", "h6");
                    header.AddContent(2, (string)_loc["ADD_NEW_ENROLLMENT"]);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                // The method group is cast to RenderFragment, so the form is re-rendered from
                // current field values every time the card body renders.
                card.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderEnrollmentForm);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Added after the three divs are closed, so the style block is a sibling of the outer
            // div rather than inside it.
            builder.AddMarkupContent(8, DisabledFieldStyles);
        }

        /// <summary>
        /// The form validates newEnrollmentEntity with data annotations; HandleSaveProgramEdit runs
        /// only when validation passes, and failures are listed by the validation summary.
        /// </summary>
        private void RenderEnrollmentForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.OpenComponent<TelerikForm>(1);
            builder.AddComponentParameter(2, "Model", newEnrollmentEntity);
            // The Func<Task> overload of Create ignores the EditContext argument. Because the
            // receiver is this component, it re-renders after the save completes.
            builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveProgramEdit));
            builder.AddComponentParameter(4, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            // Two three-column groups: current enrollment values first, then the editable fields
            // for the new enrollment.
            builder.AddComponentParameter(5, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(0);
                items.AddComponentParameter(1, "Columns", 3);
                items.AddComponentParameter(2, "ColumnSpacing", "20px");
                items.AddComponentParameter(3, "LabelText", (string)_loc["CURRENT_ENROLLMENT"]);
                items.AddComponentParameter(4, "ChildContent", (RenderFragment)RenderCurrentEnrollmentItems);
                items.CloseComponent();

                items.OpenComponent<FormGroup>(5);
                items.AddComponentParameter(6, "Columns", 3);
                items.AddComponentParameter(7, "ColumnSpacing", "20px");
                items.AddComponentParameter(8, "LabelText", (string)_loc["NEW_ENROLLMENT"]);
                items.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderNewEnrollmentItems);
                items.CloseComponent();
            }));
            // Save is a submit button, so it triggers validation before OnValidSubmit. Cancel is a
            // plain button, so clicking it neither submits nor validates.
            builder.AddComponentParameter(6, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(0);
                buttons.AddComponentParameter(1, "ButtonType", ButtonType.Submit);
                buttons.AddComponentParameter(2, "ThemeColor", "primary");
                buttons.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["SAVE"])));
                buttons.CloseComponent();

                buttons.OpenComponent<TelerikButton>(4);
                buttons.AddComponentParameter(5, "ButtonType", ButtonType.Button);
                buttons.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelProgramEdit));
                buttons.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["CANCEL"])));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Each call passes its own outer sequence (0 to 2). The setter and expression point at the
        /// same entity property that supplies the displayed value.
        /// </summary>
        private void RenderCurrentEnrollmentItems(RenderTreeBuilder builder)
        {
            RenderReadOnlyItem(builder, 0, "CatalogName", "CATALOG", entity.CatalogName, value => entity.CatalogName = value, () => entity.CatalogName);
            RenderReadOnlyItem(builder, 1, "ProgramName", "PROGRAM", entity.ProgramName, value => entity.ProgramName = value, () => entity.ProgramName);
            RenderReadOnlyItem(builder, 2, "CampusName", "CAMPUS", entity.CampusName, value => entity.CampusName = value, () => entity.CampusName);
        }

        /// <summary>
        /// Each item passes a distinct outer sequence (0 to 12) and is wrapped in a region, so the
        /// inner numbers reused by the helpers do not collide. Each Field name matches a property
        /// of NewStudentEnrollmentModel. Items without a template (DateEnrolled, ExpectedStartDate,
        /// ExpectedCompletionDate) leave the editor choice to the form item itself.
        /// </summary>
        private void RenderNewEnrollmentItems(RenderTreeBuilder builder)
        {
            RenderFormItem(builder, 0, "CatalogId", template: template =>
            {
                RenderSetupLabel(template, 0, "CatalogId", "/settings/config/{instid}/academics/catalogs", $"{_loc["CATALOG"]} *");
                // ValueChanged is routed to HandleCatalogChange instead of a plain setter, so that
                // handler must store CatalogId itself (it does) and also reloads the program list.
                RenderComboBox(template, 1, _catalogsData, "CatalogId", "100%", null, newEnrollmentEntity.CatalogId,
                    EventCallback.Factory.Create<int>(this, HandleCatalogChange), () => newEnrollmentEntity.CatalogId);
            });

            RenderFormItem(builder, 1, "ProgramId", template: template =>
            {
                RenderSetupLabel(template, 0, "ProgramId", "/settings/config/{instid}/academics/programs", $"{_loc["PROGRAM"]} *");
                // ValueField is ProgramId rather than the catalog-program Id, so the bound value
                // is the program id. The box stays disabled until a catalog is chosen (CatalogId
                // != 0).
                template.OpenComponent<TelerikMultiColumnComboBox<CatalogProgramModel, int>>(1);
                template.AddComponentParameter(2, "Data", catalogProgramsList);
                template.AddComponentParameter(3, "Id", "ProgramId");
                template.AddComponentParameter(4, "Enabled", newEnrollmentEntity.CatalogId != 0);
                // OnChange runs HandleProgramChange, which loads the fee schedule and campuses;
                // ValueChanged below only stores ProgramId. OnChange hands over the value as
                // object, which the handler unboxes to int.
                template.AddComponentParameter(5, "OnChange", EventCallback.Factory.Create<object>(this, HandleProgramChange));
                template.AddComponentParameter(6, "TextField", "Name");
                template.AddComponentParameter(7, "ValueField", "ProgramId");
                template.AddComponentParameter(8, "Width", "100%");
                template.AddComponentParameter(9, "Value", newEnrollmentEntity.ProgramId);
                template.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<int>(this, value => newEnrollmentEntity.ProgramId = value));
                template.AddComponentParameter(11, "ValueExpression", (Expression<Func<int>>)(() => newEnrollmentEntity.ProgramId));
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

            RenderFormItem(builder, 2, "CampusId", template: template =>
            {
                RenderSetupLabel(template, 0, "CampusId", "/settings/config/{instid}/institution/campuses", $"{_loc["CAMPUS"]} *");
                // The campus box is enabled only once ProgramId is nonzero, so clearing the
                // program in a handler also locks the campus choice.
                RenderComboBox(template, 1, _campusesData, "CampusId", "100%", newEnrollmentEntity.ProgramId != 0, newEnrollmentEntity.CampusId,
                    EventCallback.Factory.Create<int>(this, value => newEnrollmentEntity.CampusId = value), () => newEnrollmentEntity.CampusId);
            });

            RenderFormItem(builder, 3, "StartTermId", colSpan: 2, template: template =>
            {
                RenderSetupLabel(template, 0, null, "/settings/config/{instid}/academics/terms", $"{_loc["START_TERM"]}*");
                template.OpenComponent<TermRequiredComboBox>(1);
                template.AddComponentParameter(2, "Width", "100%");
                template.AddComponentParameter(3, "SelectedValue", newEnrollmentEntity.StartTermId);
                template.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => newEnrollmentEntity.StartTermId = value));
                template.CloseComponent();
            });

            RenderFormItem(builder, 4, "ShiftId", template: template =>
            {
                RenderSetupLabel(template, 0, null, "/settings/config/0/academics/shifts", $"{_loc["SHIFT"]}*");
                template.OpenComponent<ShiftRequiredComboBox>(1);
                template.AddComponentParameter(2, "SelectedValue", newEnrollmentEntity.ShiftId);
                template.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => newEnrollmentEntity.ShiftId = value));
                template.CloseComponent();
            });

            RenderFormItem(builder, 5, "FeeScheduleId", colSpan: 2, template: template =>
            {
                RenderSetupLabel(template, 0, "feeschedid", "/settings/config/{instid}/studentaccounts/feeschedules", (string)_loc["FEE_SCHEDULE"]);
                // The nullable int? value type lets the fee schedule be left blank;
                // HandleCatalogChange sets it back to null when no catalog is chosen.
                RenderComboBox(template, 1, _feeSchedulesData, "feeschedid", "100%", null, newEnrollmentEntity.FeeScheduleId,
                    EventCallback.Factory.Create<int?>(this, value => newEnrollmentEntity.FeeScheduleId = value), () => newEnrollmentEntity.FeeScheduleId);
            });

            RenderFormItem(builder, 6, "DateEnrolled", (string)_loc["DATE_ENROLLED"]);

            RenderFormItem(builder, 7, "StatusId", colSpan: 2, template: template =>
            {
                RenderSetupLabel(template, 0, "statusid", "/settings/config/0/general/studentstatuses", $"{_loc["STATUS"]}*");
                // StatusId is seeded as 0 in OnInitializedAsync, so the user must pick a status
                // rather than inherit the current one.
                RenderComboBox(template, 1, statusList, "statusid", "100%", null, newEnrollmentEntity.StatusId,
                    EventCallback.Factory.Create<int>(this, value => newEnrollmentEntity.StatusId = value), () => newEnrollmentEntity.StatusId);
            });

            RenderFormItem(builder, 8, "ExpectedStartDate", (string)_loc["EXPECTED_START_DATE"]);

            RenderFormItem(builder, 9, "GradeLevelId", colSpan: 2, template: template =>
            {
                RenderSetupLabel(template, 0, null, "/settings/config/{instid}/academics/gradelevels", $"{_loc["GRADE_LEVEL"]}*");
                template.OpenComponent<GradeLevelRequiredComboBox>(1);
                template.AddComponentParameter(2, "SelectedValue", newEnrollmentEntity.GradeLevelId);
                template.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => newEnrollmentEntity.GradeLevelId = value));
                template.CloseComponent();
            });

            RenderFormItem(builder, 10, "ExpectedCompletionDate", (string)_loc["EXPECTED_COMPLETION_DATE"]);

            RenderFormItem(builder, 11, "AdvisorId", colSpan: 2, template: template =>
            {
                RenderLabel(template, 0, "advisor", (string)_loc["ADVISOR"]);
                // The list holds only advisors in the "academics" area, de-duplicated per person.
                // No width is passed, so the combo box keeps its default width.
                RenderComboBox(template, 1, _advisorListByAdvisementArea, "advisor", null, null, newEnrollmentEntity.AdvisorId,
                    EventCallback.Factory.Create<int?>(this, value => newEnrollmentEntity.AdvisorId = value), () => newEnrollmentEntity.AdvisorId);
            });

            RenderFormItem(builder, 12, "CollegeLevelId", (string)_loc["POST_SECONDARY_EDUCATION"], template: template =>
            {
                RenderLabel(template, 0, null, $"{_loc["POST_SECONDARY_EDUCATION"]} *");
                // Editable unless the cascaded isReadonly flag is true. The options are fixed ids
                // 1 to 9 sorted by localized name.
                RenderComboBox(template, 1, higherEdOptions, null, null, !isReadonly, newEnrollmentEntity.CollegeLevelId,
                    EventCallback.Factory.Create<int?>(this, value => newEnrollmentEntity.CollegeLevelId = value), () => newEnrollmentEntity.CollegeLevelId);
            });
        }

        /// <summary>
        /// Renders a disabled form item containing a disabled text box with a plain label, using
        /// the localized labelKey for both the item label and the visible label.
        /// </summary>
        private void RenderReadOnlyItem(RenderTreeBuilder builder, int sequence, string field, string labelKey, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            RenderFormItem(builder, sequence, field, (string)_loc[labelKey], template: template =>
            {
                RenderLabel(template, 0, null, (string)_loc[labelKey]);
                template.OpenComponent<TelerikTextBox>(1);
                template.AddComponentParameter(2, "Enabled", false);
                template.AddComponentParameter(3, "Value", value);
                template.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                template.AddComponentParameter(5, "ValueExpression", valueExpression);
                template.CloseComponent();
            }, enabled: false);
        }

        /// <summary>
        /// The region gives each call its own sequence-number space, so the fixed inner numbers 0
        /// to 5 can be reused by every item. Optional parameters are added only when supplied, so
        /// the component keeps its defaults otherwise. Conditional attributes keep fixed sequence
        /// numbers so the renderer can match them across renders.
        /// </summary>
        private static void RenderFormItem(RenderTreeBuilder builder, int sequence, string field, string? labelText = null, int? colSpan = null, RenderFragment? template = null, bool? enabled = null)
        {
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
        /// Emits a plain form label; the for attribute is written only when forId is given, linking
        /// the label to the input with that Id.
        /// </summary>
        private static void RenderLabel(RenderTreeBuilder builder, int sequence, string? forId, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "k-label k-form-label");
            if (forId != null)
            {
                builder.AddAttribute(2, "for", forId);
            }
            builder.AddContent(3, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same region pattern as RenderFormItem. For is passed only when forId is given, while
        /// Route and Name are always passed.
        /// </summary>
        private static void RenderSetupLabel(RenderTreeBuilder builder, int sequence, string? forId, string route, string name)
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
        /// TextField and ValueField are fixed to "Name" and "Id", so every TItem passed in must
        /// expose properties with those names. Width, Id and Enabled are set only when non-null, so
        /// the combo box defaults apply otherwise.
        /// </summary>
        private static void RenderComboBox<TItem, TValue>(RenderTreeBuilder builder, int sequence, IEnumerable<TItem> data, string? id, string? width, bool? enabled, TValue value, EventCallback<TValue> valueChanged, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikComboBox<TItem, TValue>>(0);
            builder.AddComponentParameter(1, "Data", data);
            if (id != null)
            {
                builder.AddComponentParameter(2, "Id", id);
            }
            if (enabled.HasValue)
            {
                builder.AddComponentParameter(3, "Enabled", enabled.Value);
            }
            builder.AddComponentParameter(4, "TextField", "Name");
            builder.AddComponentParameter(5, "ValueField", "Id");
            if (width != null)
            {
                builder.AddComponentParameter(6, "Width", width);
            }
            builder.AddComponentParameter(7, "Value", value);
            builder.AddComponentParameter(8, "ValueChanged", valueChanged);
            builder.AddComponentParameter(9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Order matters: RefreshDetails must finish first because GetFeeSchedules and the model
        /// seed read entity. The page can render before these awaits finish, showing empty lists
        /// and a default model until then.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshDetails();
            await GetFeeSchedules();

            statusList = await statusesService.GetNewEnrollmentStatusListAsync();

            showProgramEdit = true;
            // Copies the current enrollment as the starting point. StatusId is forced to 0, and
            // AdvisorId and CollegeLevelId are not copied, so all three start unselected.
            newEnrollmentEntity = new NewStudentEnrollmentModel()
            {
                ProgramId = entity.ProgramId,
                CampusId = entity.CampusId,
                CatalogId = entity.CatalogId,
                PersonId = entity.PersonId,
                StartTermId = entity.StartTermId,
                GradeLevelId = entity.GradeLevelId,
                ShiftId = entity.ShiftId,
                StatusId = 0,
                FeeScheduleId = entity.FeeScheduleId,
                DateEnrolled = entity.DateEnrolled,
                ExpectedCompletionDate = entity.ExpectedCompletionDate,
                ExpectedStartDate = entity.ExpectedStartDate
            };

            higherEdOptions = new List<SelectOptionModel>()
            {
                new SelectOptionModel
                {
                    Name = _loc["NO_COLLEGE"],
                    Id = 1
                },
                new SelectOptionModel
                {
                    Name = _loc["SOME_COLLEGE"],
                    Id = 2
                },
                new SelectOptionModel
                {
                    Name = _loc["ASSOCIATE_S_DEGREE"],
                    Id = 3
                },
                new SelectOptionModel
                {
                    Name = _loc["BACHELOR_S_DEGREE"],
                    Id = 4
                },
                new SelectOptionModel
                {
                    Name = _loc["MASTER_S_DEGREE"],
                    Id = 5
                },
                new SelectOptionModel
                {
                    Name = _loc["DOCTORATE_DEGREE"],
                    Id = 6
                },
                new SelectOptionModel
                {
                    Name = _loc["OTHER_ADVANCED_DEGREE"],
                    Id = 7
                },
                new SelectOptionModel
                {
                    Name = _loc["DIPLOMA"],
                    Id = 8
                },
                new SelectOptionModel
                {
                    Name = _loc["CERTIFICATE"],
                    Id = 9
                }
            };

            // Duplicates are keyed on "PersonId:AdvisementArea", and DistinctBy keeps the first
            // occurrence. For example, two rows for person 42 in "academics" leave one entry,
            // whose Id and IsPrimary come from the first row.
            var advisors = (
                await advisorsService.GetListAsync()
                ).Select(a => new AdvisorEditModel
                {
                    AdvisementArea = a.AdvisementArea,
                    PersonId = a.PersonId,
                    IsPrimary = a.IsPrimary,
                    Name = a.Name,
                    Id = a.Id
                }).DistinctBy(a => $"{a.PersonId}:{a.AdvisementArea}").ToList();

            // An exact, case-sensitive match on "academics"; advisors in other areas are kept in
            // advisors but not offered.
            _advisorListByAdvisementArea = advisors.Where(x => x.AdvisementArea == "academics").ToList();
            higherEdOptions = higherEdOptions.OrderBy(x => x.Name).ToList();
          
            // The using declaration disposes this client when OnInitializedAsync returns;
            // HandleProgramChange creates its own client.
            using var client = _httpClientFactory.CreateClient("AdmissionsAPI");
            // GetFromJsonAsync throws HttpRequestException on a non-success status, which would
            // stop initialization here.
            var catalogs = await client.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/Catalogs");
            _catalogsData = catalogs.ToList();
            // The handlers are replayed with the seeded ids, catalog first so catalogProgramsList
            // exists before the program lookup. For example, seeded catalog 5 and program 12 load
            // catalog 5's programs (keeping 12 even if inactive), then program 12 sets the fee
            // schedule and loads its campuses. This can overwrite the FeeScheduleId copied from
            // entity.
            await HandleCatalogChange(newEnrollmentEntity.CatalogId);
            await HandleProgramChange(newEnrollmentEntity.ProgramId);
        }

        /// <summary>
        /// Programs of the selected catalog, filled by HandleCatalogChange and looked up by
        /// HandleProgramChange.
        /// </summary>
        List<CatalogProgramModel> catalogProgramsList { get; set; } = new List<CatalogProgramModel>();

        /// <summary>
        /// Active campuses of the selected program, sorted by name; filled by HandleProgramChange.
        /// </summary>
        List<ReferenceItemModel> _campusesData { get; set; } = new List<ReferenceItemModel>();

        /// <summary>
        /// The catalog-program entry matching the current ProgramId; it is set to null when no
        /// catalog is chosen and also when the lookup finds no match.
        /// </summary>
        private CatalogProgramModel selectedCatalogProgram { get; set; } = new CatalogProgramModel();
        private int _selectedCatalogProgramId { get; set; }

        List<SelectOptionModel> higherEdOptions { get; set; } = new List<SelectOptionModel>();

        List<AdvisorEditModel> _advisorListByAdvisementArea = new List<AdvisorEditModel>();

        /// <summary>
        /// For a positive id, the handler loads the catalog's programs and keeps the active ones
        /// plus the currently chosen program even if inactive. For example, with A (10, active) and
        /// B (11, inactive), ProgramId 11 keeps both, while ProgramId 20 keeps only A. Because 20
        /// is then missing, ProgramId and CampusId are reset to 0. For id 0 or below, the program,
        /// campus, program list and fee schedule are all cleared.
        /// </summary>
        private async Task HandleCatalogChange(int id)
        {
            _selectedCatalogProgramId = id;
            newEnrollmentEntity.CatalogId = id;
            if (id > 0)
            {
                var catalogs = await _catalogService.GetProgramsAsync(newEnrollmentEntity.CatalogId);

                catalogProgramsList = catalogs
                    .Where(w => w.IsActive || w.ProgramId == newEnrollmentEntity.ProgramId)
                    .ToList();

                var selectedProgram = catalogProgramsList.FirstOrDefault(w => w.ProgramId == newEnrollmentEntity.ProgramId);

                selectedCatalogProgram = selectedProgram;

                if (selectedProgram == null)
                {
                    newEnrollmentEntity.ProgramId = 0;
                    newEnrollmentEntity.CampusId = 0;
                }
            }
            else
            {
                selectedCatalogProgram = null;
                newEnrollmentEntity.ProgramId = 0;
                newEnrollmentEntity.CampusId = 0;
                catalogProgramsList = new();
                newEnrollmentEntity.FeeScheduleId = null;
            }
        }

        /// <summary>
        /// A null value is ignored, and an id not in catalogProgramsList changes nothing. The fee
        /// schedule comes from the catalog-program when UseProgramDefaultFeeSchedule is false and
        /// DefaultFeeScheduleId is set (e.g. 7, with no program call). Otherwise it comes from the
        /// program's default. If neither applies, FeeScheduleId is left unchanged.
        /// </summary>
        private async Task HandleProgramChange(object value)
        {
            if (value != null)
            {
                var Id = (int)value;

                selectedCatalogProgram = catalogProgramsList.FirstOrDefault(w => w.ProgramId == Id);

                if(selectedCatalogProgram != null)
                {
                    _selectedCatalogProgramId = selectedCatalogProgram.Id;
                    newEnrollmentEntity.ProgramId = selectedCatalogProgram.ProgramId;

                    if (!selectedCatalogProgram.UseProgramDefaultFeeSchedule && selectedCatalogProgram.DefaultFeeScheduleId != null)
                    {
                        newEnrollmentEntity.FeeScheduleId = (int)selectedCatalogProgram.DefaultFeeScheduleId;
                    }
                    else
                    {
                        var program = await _programService.GetAsync(newEnrollmentEntity.ProgramId);

                        if (program != null && program.DefaultFeeScheduleId != null)
                        {
                            newEnrollmentEntity.FeeScheduleId = (int)program.DefaultFeeScheduleId;
                        }
                    }

                    // Campuses are reloaded for the chosen program, filtered to active and sorted
                    // by name. If the current CampusId is not among them, it is reset to 0 so the
                    // user must pick again.
                    using var client = _httpClientFactory.CreateClient("AdmissionsAPI");
                    var campuses = await client.GetFromJsonAsync<List<ReferenceItemModel>>($"Programs/{selectedCatalogProgram.ProgramId}/Campuses");
                    _campusesData = campuses.Where(w => w.IsActive).OrderBy(o => o.Name).ToList();
                    if (!_campusesData.Any(c => c.Id == newEnrollmentEntity.CampusId))
                    {
                        newEnrollmentEntity.CampusId = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the student named by the route id and then synchronously calls the JavaScript
        /// function saveUserSessionSetting with the student's institution id as a string.
        /// </summary>
        private async Task RefreshDetails()
        {
            entity = await _studentService.GetDetailsAsync(id);

            ((IJSInProcessRuntime)JSRuntime).InvokeVoid("saveUserSessionSetting", "selected-institution", entity.InstitutionId.ToString());
        }

        /// <summary>
        /// The model is sent as is. On success, the response body is read as NewEnrollmentResponse
        /// and its Id fills the /students/{id}/enrollment route. On failure, the raw response body
        /// text is shown as the error detail.
        /// </summary>
        private async Task HandleSaveProgramEdit()
        {
            var result = await _studentService.AddNewEnrollmentAsync(newEnrollmentEntity);

            if (result.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["NEW_ENROLLMENT_SAVED"]);
                showProgramEdit = false;
                var newEnrollmentResponse = await result.Content.ReadFromJsonAsync<NewEnrollmentResponse>();
                navigationManager.NavigateTo($"/students/{newEnrollmentResponse.Id}/enrollment");
            }
            else
            {
                var message = await result.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["ADD_NEW_ENROLLMENT_FAILED"], message);
            }
        }

        /// <summary>
        /// Nothing is saved; the edits in newEnrollmentEntity are simply left behind when
        /// navigation moves up one level.
        /// </summary>
        private void HandleCancelProgramEdit()
        {
            showProgramEdit = false;
            navigationManager.NavigateUpOneLevel();
        }


        /// <summary>
        /// Passes true and the student's current fee schedule id to the service, and stores the
        /// result as an array for the fee schedule combo box.
        /// </summary>
        private async Task GetFeeSchedules()
        {
            _feeSchedulesData = (await _feeService.GetFeeSchedulesAsync(true, entity.FeeScheduleId)).ToArray();
        }

        /// <summary>
        /// Shape of the JSON returned by a successful save; only Id is read, as the route id for
        /// navigation.
        /// </summary>
        class NewEnrollmentResponse
        {
            public int Id { get; set; }
            public string Status { get; set; }
        }
    }
}
