/*
 * Renders a student's enrollment page at /students/{id}/enrollment by building the render tree in
 * code instead of Razor markup. On first load, and again whenever the route id changes,
 * RefreshDetails fetches the student's details, the academic advisors and the fee schedules, and
 * these fill the shared fields that the render methods read. BuildRenderTree shows one of two
 * things, chosen by showProgramEdit: a set of read-only summary cards, or a program-change form
 * bound to programChangeEntity. A toolbar menu on the first card sends a key to HandleMenuClick.
 * That method either reloads and opens the edit form, navigates to the transfer or new-enrollment
 * page, or opens a modal delete window. Saving the form calls ChangeProgramAsync and then reloads,
 * while a confirmed delete sends an HTTP DELETE through a named client and then navigates to the
 * root.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using WelreVio.Sis.Academics.Components.GradeLevels;
using WelreVio.Sis.Academics.Components.Shifts;
using WelreVio.Sis.WebApp.SPA.Shared.Layouts;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentsService;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics
{
    /// <summary>
    /// The {id:int} constraint means only an integer segment matches this route, and that value
    /// binds to the id parameter. StudentLayout wraps the page.
    /// </summary>
    [Layout(typeof(StudentLayout))]
    [Route("/students/{id:int}/enrollment")]
    public class StudentEnrollment : ComponentBase
    {
        /// <summary>
        /// Used only in RefreshDetails, where it fetches the full advisor list for the edit form's
        /// advisor combo box.
        /// </summary>
        [Inject] private IAdvisorsService _advisorsService { get; set; }
        /// <summary>
        /// Used for the transfer and new-enrollment navigation, which appends to the current Uri,
        /// and for the move to the root after a successful delete.
        /// </summary>
        [Inject] NavigationManager navigationManager { get; set; }
        /// <summary>
        /// RefreshDetails casts this to IJSInProcessRuntime to make a synchronous call. That cast
        /// succeeds only when the injected runtime implements that interface, as it does under
        /// WebAssembly hosting; otherwise the cast throws.
        /// </summary>
        [Inject] IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// The route student id. OnParametersSetAsync compares it with entity.Id to decide whether
        /// to reload, RefreshDetails fetches by it, and it is passed to the StudentDesignations and
        /// StudentTerms child components.
        /// </summary>
        [Parameter] public int id { get; set; }
        /// <summary>
        /// Supplies the fee schedule list through GetFeeSchedules, which both the edit combo box
        /// and the fee schedule name lookup use.
        /// </summary>
        [Inject] IFeeSchedulesService _feeService { get; set; }
        [Inject] IDataEntityCustomFieldValuesService _customFieldValueService { get; set; }
        [Inject] IDataEntityCustomFieldDefinitionsService _customFieldDefinitionService { get; set; }
        /// <summary>
        /// Provides GetDetailsAsync, which fills entity, and ChangeProgramAsync, which saves
        /// programChangeEntity.
        /// </summary>
        [Inject] IStudentsService _studentService { get; set; }
        /// <summary>
        /// Creates the "AcademicsAPI" named client used by the delete request; that name must match
        /// a client registered with the factory.
        /// </summary>
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }
        /// <summary>
        /// Supplies most of the text on the page by resource key. With the standard localizer, a
        /// missing key renders the key itself rather than throwing.
        /// </summary>
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }


        /// <summary>
        /// Supplied by an ancestor that cascades a NotificationComponent. The save and delete
        /// handlers call ShowSuccess and ShowError on it, so it must be present before either
        /// handler runs.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = default!;

        /// <summary>
        /// Starts as an empty model, so the first render has something to bind before the load
        /// finishes. RefreshDetails then replaces the whole object, and its Id serves as the marker
        /// for which student is loaded.
        /// </summary>
        private StudentDetailModel entity { get; set; } = new StudentDetailModel();
        private PersonEditModel personEntity { get; set; } = new PersonEditModel();
        /// <summary>
        /// The edit form's model. EditCurrentEnrollment builds a fresh one each time the form
        /// opens, the combo boxes and pickers write into it, and HandleSaveProgramEdit sends it to
        /// the service.
        /// </summary>
        private StudentProgramChangeModel programChangeEntity { get; set; } = new StudentProgramChangeModel();


        /// <summary>
        /// An unnamed cascading bool, so it is matched by type from any ancestor that cascades a
        /// plain bool. If nothing supplies it, it stays false and the edit menu can appear.
        /// </summary>
        [CascadingParameter] bool isReadonly { get; set; }

        /// <summary>
        /// Starts as an empty array so the fee schedule combo box has a data source before
        /// GetFeeSchedules finishes; it is replaced, never appended to.
        /// </summary>
        private FeeScheduleListModel[] _feeSchedulesData { get; set; } = Array.Empty<FeeScheduleListModel>();


        public List<MenuItem> MenuItems { get; set; }
        /// <summary>
        /// Maps enrollment level codes to localized labels; OnInitializedAsync fills it.
        /// GetEnrollmentLevelName maps the same codes on its own rather than reading this list.
        /// </summary>
        private List<KeyValuePair<string, string>> _enrollmentLevels { get; set; } = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Switches the card body between the edit form and the read-only cards, and hides the
        /// toolbar menu while true. Only EditCurrentEnrollment sets it true; a successful save or a
        /// cancel sets it false.
        /// </summary>
        private bool showProgramEdit { get; set; } = false;
        /// <summary>
        /// Drives the delete window's Visible attribute. HandleDeleteStudent sets it true; cancel
        /// and a successful delete set it false.
        /// </summary>
        private bool showDeletePopup { get; set; } = false;

        /// <summary>
        /// The advisor combo box options, rebuilt by RefreshDetails on each load from the academics
        /// advisors only.
        /// </summary>
        private List<AdvisorEditModel> _advisorsData { get; set; } = new List<AdvisorEditModel>();
        /// <summary>
        /// The primary advisor's name shown in the read-only advisor box, or null when there is no
        /// primary advisor.
        /// </summary>
        private string advisorName { get; set; }
        /// <summary>
        /// One instance for the component's lifetime, bound to the delete window's form. Its
        /// ConfirmDelete text is not reset by cancel or by a successful delete.
        /// </summary>
        private DeleteModel deleteModel { get; set; } = new DeleteModel();

        /// <summary>
        /// A shared no-op fragment for slots that must be given a value but should render nothing.
        /// Here that is the card headers and the read-only forms' FormButtons, so those forms show
        /// no buttons.
        /// </summary>
        private static readonly RenderFragment EmptyContent = _ => { };

        /// <summary>
        /// Produces the page in three parts, in this order: a scrolling container holding one card,
        /// the modal delete window, and a block of style rules. Sequence numbers are fixed per call
        /// site, which Blazor's diff relies on to match old and new frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenElement(2, "div");
            // Subtracting 12em from the viewport height keeps the container inside the visible
            // page, so long content scrolls within this div rather than scrolling the whole page.
            builder.AddAttribute(3, "style", "height: calc(100vh - 12em); overflow-y: auto;");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "pb-2");
            builder.OpenComponent<TelerikCard>(6);
            // The card holds an empty header and a body whose content depends on showProgramEdit.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(card =>
            {
                // The header is opened and closed with no content, so it renders as an empty
                // header bar.
                card.OpenComponent<CardHeader>(0);
                card.CloseComponent();
                card.OpenComponent<CardBody>(1);
                card.AddAttribute(2, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(0, "div");
                    // Edit form and read-only cards use different sequence numbers (1 and 2) so
                    // the diff treats switching between them as swapping whole regions rather than
                    // patching one into the other.
                    if (showProgramEdit)
                    {
                        RenderProgramEditForm(body, 1);
                    }
                    else
                    {
                        RenderEnrollmentCards(body, 2);
                    }
                    body.CloseElement();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The window is emitted on every render and shown or hidden only by Visible. Nothing
            // binds Visible back, so the window closes only when a handler sets showDeletePopup to
            // false.
            builder.OpenComponent<TelerikWindow>(8);
            builder.AddAttribute(9, "Visible", showDeletePopup);
            builder.AddAttribute(10, "Modal", true);
            // The title is built from the localized prefix, a space and entity.Name at the time of
            // render, so it names the student currently loaded.
            builder.AddAttribute(11, "WindowTitle", (RenderFragment)(title =>
            {
                title.AddContent(0, (string)_loc["DELETE_STUDENT_ENROLLMENT_RECORD"]);
                title.AddContent(1, " ");
                title.AddContent(2, entity.Name);
            }));
            builder.AddAttribute(12, "WindowContent", (RenderFragment)(content =>
            {
                // The DataAnnotationsValidator checks DeleteModel's attributes, and
                // HandleSaveStudentDelete is wired to OnValidSubmit, so the delete request is sent
                // only after ConfirmDelete passes validation.
                content.OpenComponent<TelerikForm>(0);
                content.AddAttribute(1, "Model", deleteModel);
                content.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveStudentDelete));
                content.AddAttribute(3, "FormValidation", (RenderFragment)(validation =>
                {
                    validation.OpenComponent<DataAnnotationsValidator>(0);
                    validation.CloseComponent();
                }));
                content.AddAttribute(4, "FormItems", (RenderFragment)(items =>
                {
                    // The first item has a Template and no Field, so it only shows the
                    // confirmation message and is not bound to any property.
                    items.OpenComponent<FormItem>(0);
                    items.AddAttribute(1, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(0, "div");
                        template.OpenElement(1, "span");
                        template.AddAttribute(2, "class", "h5");
                        template.AddContent(3, (string)_loc["OK_TO_DELETE_THIS_STUDENT_ENROLLMENT"]);
                        template.CloseElement();
                        template.CloseElement();
                    }));
                    items.CloseComponent();
                    // The Field name "ConfirmDelete" must match the DeleteModel property exactly.
                    // The form finds the value and validation messages by that name and renders
                    // its default editor for a string.
                    items.OpenComponent<FormItem>(2);
                    items.AddAttribute(3, "Field", "ConfirmDelete");
                    items.AddAttribute(4, "LabelText", (string)_loc["TYPE_DELETE_TO_CONFIRM_DELETION"]);
                    items.CloseComponent();
                }));
                content.AddAttribute(5, "FormButtons", (RenderFragment)(buttons =>
                {
                    // The shared button component submits the form with the localized DELETE text,
                    // and its cancel callback hides the window without sending anything.
                    buttons.OpenComponent<FormButtonsComponent>(0);
                    buttons.AddAttribute(1, "SaveButtonText", (string)_loc["DELETE"]);
                    buttons.AddAttribute(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelStudentDelete));
                    buttons.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            // Disabled Telerik inputs normally ignore the pointer and look faded. These rules keep
            // disabled fields near full opacity with black text, and let the inner input take
            // pointer events so the read-only values can still be selected and copied.
            builder.AddMarkupContent(13, "<style>\n    .k-state-disabled,\n    .k-disabled,\n    .k-widget[disabled],\n    .k-disabled {\n        outline: none;\n        cursor: default;\n        opacity: 0.90;\n        pointer-events: none;\n        box-shadow: none;\n    }\n\n        .k-input-inner.k-disabled,\n        .k-disabled > .k-input-inner,\n        input.k-textbox[disabled] {\n            pointer-events: initial;\n            color: #000;\n            opacity: 1;\n            cursor: pointer;\n        }\n\n    .k-input-inner[disabled]::selection {\n        color: #fff;\n        background-color: #ff6358;\n    }\n</style>");
        }

        /// <summary>
        /// Wraps the whole form in a region at the caller's sequence, so the numbers inside start
        /// again at 0 without clashing with the caller's. The form has two groups: enrollment
        /// values, and the change reason with its effective date.
        /// </summary>
        private void RenderProgramEditForm(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikForm>(0);
            builder.AddAttribute(1, "Model", programChangeEntity);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveProgramEdit));
            builder.AddAttribute(3, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(0);
                items.AddAttribute(1, "Columns", 3);
                items.AddAttribute(2, "ColumnSpacing", "20px");
                items.AddAttribute(3, "LabelText", (string)_loc["ENROLLMENT"]);
                items.AddAttribute(4, "ChildContent", (RenderFragment)(group =>
                {
                    // Catalog, program and campus are read from entity, not programChangeEntity,
                    // so this form shows them but cannot change them; the menu's Transfer entry
                    // leads to a separate page.
                    AddReadOnlyTextItem(group, 0, "CatalogName", _loc["CATALOG"], "catalogId", "/settings/config/{instid}/academics/catalogs",
                        () => entity.CatalogName, value => entity.CatalogName = value, () => entity.CatalogName);
                    AddReadOnlyTextItem(group, 1, "ProgramName", _loc["PROGRAM"], "programId", "/settings/config/{instid}/academics/programs",
                        () => entity.ProgramName, value => entity.ProgramName = value, () => entity.ProgramName);
                    AddReadOnlyTextItem(group, 2, "CampusName", _loc["CAMPUS"], "campusId", "/settings/config/{instid}/institution/campuses",
                        () => entity.CampusName, value => entity.CampusName = value, () => entity.CampusName);

                    // ColSpan 2 of the group's 3 columns gives the term picker a wider slot. The
                    // asterisk is added to the label text only; whether a value is required
                    // depends on the combo box and the model.
                    group.OpenComponent<FormItem>(3);
                    group.AddAttribute(4, "ColSpan", 2);
                    group.AddAttribute(5, "Field", "StartTermId");
                    group.AddAttribute(6, "Template", (RenderFragment)(template =>
                    {
                        template.OpenComponent<SetupLabel>(0);
                        template.AddAttribute(1, "Route", "/settings/config/{instid}/academics/terms");
                        template.AddAttribute(2, "Name", $"{_loc["START_TERM"]}*");
                        template.CloseComponent();
                        template.OpenComponent<TermRequiredComboBox>(3);
                        template.AddAttribute(4, "Width", "100%");
                        template.AddAttribute(5, "SelectedValue", programChangeEntity.StartTermId);
                        // The callback is created with this component as receiver, so after it
                        // writes StartTermId the page re-renders with the new value.
                        template.AddAttribute(6, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => programChangeEntity.StartTermId = value));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();

                    // The shift combo box writes the chosen id straight into
                    // programChangeEntity.ShiftId, in the same way as the start term.
                    group.OpenComponent<FormItem>(7);
                    group.AddAttribute(8, "Field", "ShiftId");
                    group.AddAttribute(9, "Template", (RenderFragment)(template =>
                    {
                        template.OpenComponent<SetupLabel>(0);
                        template.AddAttribute(1, "Route", "/settings/config/0/academics/shifts");
                        template.AddAttribute(2, "Name", $"{_loc["SHIFT"]}*");
                        template.CloseComponent();
                        template.OpenComponent<ShiftRequiredComboBox>(3);
                        template.AddAttribute(4, "SelectedValue", programChangeEntity.ShiftId);
                        template.AddAttribute(5, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => programChangeEntity.ShiftId = value));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();

                    // The fee schedule value is an int?, so clearing the combo box stores null in
                    // FeeScheduleId rather than zero.
                    group.OpenComponent<FormItem>(10);
                    group.AddAttribute(11, "ColSpan", 2);
                    group.AddAttribute(12, "Field", "FeeScheduleId");
                    group.AddAttribute(13, "Template", (RenderFragment)(template =>
                    {
                        template.OpenComponent<SetupLabel>(0);
                        template.AddAttribute(1, "For", "feeschedid");
                        template.AddAttribute(2, "Route", "/settings/config/{instid}/studentaccounts/feeschedules");
                        template.AddAttribute(3, "Name", (string)_loc["FEE_SCHEDULE"]);
                        template.CloseComponent();
                        // TextField "Name" and ValueField "Id" are resolved by property name on
                        // FeeScheduleListModel, so renaming either property breaks the displayed
                        // text or the value without a compile error.
                        template.OpenComponent<TelerikComboBox<FeeScheduleListModel, int?>>(4);
                        template.AddAttribute(5, "Data", _feeSchedulesData);
                        template.AddAttribute(6, "Id", "feeschedid");
                        template.AddAttribute(7, "TextField", "Name");
                        template.AddAttribute(8, "ValueField", "Id");
                        template.AddAttribute(9, "Width", "100%");
                        template.AddAttribute(10, "Value", programChangeEntity.FeeScheduleId);
                        template.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => programChangeEntity.FeeScheduleId = value));
                        template.AddAttribute(12, "ValueExpression", (Expression<Func<int?>>)(() => programChangeEntity.FeeScheduleId));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();

                    // DateEnrolled and ExpectedStartDate have no template, so each FormItem
                    // renders the form's default editor for the property's type on
                    // programChangeEntity.
                    AddFormItem(group, 14, "DateEnrolled", _loc["DATE_ENROLLED"]);
                    AddFormItem(group, 15, "ExpectedStartDate", _loc["EXPECTED_START_DATE"]);

                    // Grade level follows the same pattern as start term: a required combo box
                    // writing into programChangeEntity.GradeLevelId.
                    group.OpenComponent<FormItem>(16);
                    group.AddAttribute(17, "ColSpan", 2);
                    group.AddAttribute(18, "Field", "GradeLevelId");
                    group.AddAttribute(19, "Template", (RenderFragment)(template =>
                    {
                        template.OpenComponent<SetupLabel>(0);
                        template.AddAttribute(1, "Route", "/settings/config/{instid}/academics/gradelevels");
                        template.AddAttribute(2, "Name", $"{_loc["GRADE_LEVEL"]}*");
                        template.CloseComponent();
                        template.OpenComponent<GradeLevelRequiredComboBox>(3);
                        template.AddAttribute(4, "SelectedValue", programChangeEntity.GradeLevelId);
                        template.AddAttribute(5, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => programChangeEntity.GradeLevelId = value));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();

                    AddFormItem(group, 20, "ExpectedCompletionDate", _loc["EXPECTED_COMPLETION_DATE"]);

                    // The advisor combo box lists _advisorsData and starts at the id that
                    // EditCurrentEnrollment copied from the primary advisor. A null value leaves
                    // the box empty.
                    group.OpenComponent<FormItem>(21);
                    group.AddAttribute(22, "Field", "AdvisorId");
                    group.AddAttribute(23, "ColSpan", 1);
                    group.AddAttribute(24, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(0, "label");
                        template.AddAttribute(1, "for", "AdvisorId");
                        template.AddAttribute(2, "class", "k-label k-form-label");
                        template.AddContent(3, $"{_loc["ADVISOR"]}");
                        template.CloseElement();
                        // Each option already carries its own AdvisorEditModel fields from
                        // RefreshDetails; the form stores only the chosen Id.
                        template.OpenComponent<TelerikComboBox<AdvisorEditModel, int?>>(4);
                        template.AddAttribute(5, "Data", _advisorsData);
                        template.AddAttribute(6, "Id", "AdvisorId");
                        template.AddAttribute(7, "TextField", "Name");
                        template.AddAttribute(8, "ValueField", "Id");
                        template.AddAttribute(9, "Value", programChangeEntity.AdvisorId);
                        template.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => programChangeEntity.AdvisorId = value));
                        template.AddAttribute(11, "ValueExpression", (Expression<Func<int?>>)(() => programChangeEntity.AdvisorId));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();

                // The second group holds the free-text comment and the effective date of the
                // change, both saved with programChangeEntity.
                items.OpenComponent<FormGroup>(5);
                items.AddAttribute(6, "Columns", 3);
                items.AddAttribute(7, "ColumnSpacing", "20px");
                items.AddAttribute(8, "LabelText", (string)_loc["CHANGE_REASON_AND_COMMENTS"]);
                items.AddAttribute(9, "ChildContent", (RenderFragment)(group =>
                {
                    // Comment has no template, so the form renders its default string editor
                    // across two columns.
                    group.OpenComponent<FormItem>(0);
                    group.AddAttribute(1, "ColSpan", 2);
                    group.AddAttribute(2, "Field", "Comment");
                    group.AddAttribute(3, "LabelText", (string)_loc["COMMENT"]);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(4);
                    group.AddAttribute(5, "Field", "DateEffective");
                    group.AddAttribute(6, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(0, "label");
                        template.AddAttribute(1, "class", "k-label k-form-label");
                        template.AddAttribute(2, "for", "dateEffective");
                        template.AddContent(3, (string)_loc["DATE_EFFECTIVE"]);
                        template.CloseElement();
                        // The picker is typed to DateTimeOffset to match
                        // programChangeEntity.DateEffective, which EditCurrentEnrollment sets to
                        // the current time.
                        template.OpenComponent<TelerikDateTimePicker<DateTimeOffset>>(4);
                        // Max is read at render time, so the newest selectable moment is the last
                        // render, not the moment of saving.
                        template.AddAttribute(5, "Max", DateTime.Now);
                        template.AddAttribute(6, "Id", "dateEffective");
                        template.AddAttribute(7, "Value", programChangeEntity.DateEffective);
                        template.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset>(this, value => programChangeEntity.DateEffective = value));
                        template.AddAttribute(9, "ValueExpression", (Expression<Func<DateTimeOffset>>)(() => programChangeEntity.DateEffective));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();
            }));
            // Setting FormButtons replaces the form's default buttons. Save is a submit button, so
            // pressing it runs validation and then HandleSaveProgramEdit through OnValidSubmit.
            builder.AddAttribute(4, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(0);
                buttons.AddAttribute(1, "ButtonType", ButtonType.Submit);
                buttons.AddAttribute(2, "ThemeColor", "primary");
                buttons.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, (string)_loc["SAVE"])));
                buttons.CloseComponent();
                // A literal space keeps a gap between the Save and Cancel buttons.
                buttons.AddContent(4, " ");
                buttons.OpenComponent<TelerikButton>(5);
                // Cancel only hides the form by way of HandleCancelProgramEdit; the values typed
                // into programChangeEntity are left until the next edit replaces the model.
                buttons.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelProgramEdit));
                buttons.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, (string)_loc["CANCEL"])));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds four collapse cards in a vertical stack with 15px spacing: enrollment details,
        /// program summary, term summary and overall summary. Their forms bind to entity, but every
        /// item is disabled and FormButtons is empty, so they only display.
        /// </summary>
        private void RenderEnrollmentCards(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikStackLayout>(0);
            builder.AddAttribute(1, "Orientation", StackLayoutOrientation.Vertical);
            builder.AddAttribute(2, "Spacing", "15px");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(stack =>
            {
                // Only this first card has toolbar and title content; the other three pass just a
                // label, an empty header and a body.
                stack.OpenComponent<CollapseCard>(0);
                stack.AddAttribute(1, "LabelText", (string)_loc["ENROLLMENT_DETAILS"]);
                stack.AddAttribute(2, "HeaderContent", EmptyContent);
                stack.AddAttribute(3, "ToolbarContent", (RenderFragment)(toolbar =>
                {
                    // The edit menu appears only when the status type is 30 or above, or is 0 or
                    // below, and the page is editable and not already in edit mode. Types 1 to 29
                    // instead get the notice rendered in TitleContent; the two conditions are
                    // exact complements so exactly one of them shows.
                    if ((entity.StatusTypeId >= 30 || entity.StatusTypeId <= 0) && !isReadonly && !showProgramEdit)
                    {
                        // The dropdown's items drive the page's editing actions; each one goes
                        // through HandleMenuClick.
                        toolbar.OpenComponent<TelerikDropDownButton>(0);
                        toolbar.AddAttribute(1, "Icon", (FontIcon)122);
                        toolbar.AddAttribute(2, "Title", (string)_loc["EDIT_ENROLLMENT"]);
                        toolbar.AddAttribute(3, "DropDownButtonContent", (RenderFragment)(text => text.AddContent(0, (string)_loc["EDIT"])));
                        // The four keys passed here ("Edit", "Transfer", "AddNew", "Delete") are
                        // the exact strings HandleMenuClick compares against.
                        toolbar.AddAttribute(4, "DropDownButtonItems", (RenderFragment)(menu =>
                        {
                            AddMenuItem(menu, 0, "Edit", "<i style=\"color: darkgreen;\" class=\"fas fa-pencil\"></i>", _loc["EDIT_PROGRAM_INFO"]);
                            AddMenuItem(menu, 1, "Transfer", "<i style=\"color: darkblue;\" class=\"fas fa-exchange\"></i>", _loc["TRANSFER_PROGRAM_CAMPUS"]);
                            AddMenuItem(menu, 2, "AddNew", "<i style=\"color: darkorange;\" class=\"fas fa-plus\"></i>", _loc["ADD_NEW_ENROLLMENT"]);
                            AddMenuItem(menu, 3, "Delete", "<i style=\"color: darkorange;\" class=\"fas fa-trash\"></i>", _loc["DELETE_THIS_ENROLLMENT"]);
                        }));
                        toolbar.CloseComponent();
                    }
                }));
                stack.AddAttribute(4, "TitleContent", (RenderFragment)(title =>
                {
                    // Same 1 to 29 range as the toolbar check above; changing one bound without
                    // the other would show both the menu and the notice, or neither.
                    if (entity.StatusTypeId < 30 && entity.StatusTypeId > 0)
                    {
                        title.OpenElement(0, "div");
                        title.AddAttribute(1, "class", "pb-2");
                        title.OpenElement(2, "b");
                        title.AddContent(3, (string)_loc["CURRENT_STATUS"]);
                        title.AddContent(4, " ");
                        title.AddContent(5, entity.StatusName);
                        title.OpenElement(6, "span");
                        title.AddContent(7, ", ");
                        title.AddContent(8, (string)_loc["ENROLLMENT_CAN_ONLY_BE_EDITED_AFTER_THE_STUDENT_IS_ENROLLED"]);
                        title.CloseElement();
                        title.CloseElement();
                        title.CloseElement();
                    }
                }));
                // Besides the display-only form, this body contains the advisor box and three
                // field groups built by the helper methods below.
                stack.AddAttribute(5, "BodyContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(0);
                    body.AddAttribute(1, "Model", entity);
                    body.AddAttribute(2, "FormItems", (RenderFragment)(items =>
                    {
                        // Each helper call gets its own sequence number from 0 to 10 and opens its
                        // own region, so the numbers inside the helpers can repeat without
                        // clashing.
                        items.OpenComponent<FormGroup>(0);
                        items.AddAttribute(1, "Columns", 3);
                        items.AddAttribute(2, "ColumnSpacing", "20px");
                        items.AddAttribute(3, "LabelText", (string)_loc["ENROLLMENT"]);
                        items.AddAttribute(4, "ChildContent", (RenderFragment)(group =>
                        {
                            AddReadOnlyTextItem(group, 0, "CatalogName", _loc["CATALOG"], "catalogId", "/settings/config/{instid}/academics/catalogs",
                                () => entity.CatalogName, value => entity.CatalogName = value, () => entity.CatalogName);
                            AddReadOnlyTextItem(group, 1, "ProgramName", _loc["PROGRAM"], "programId", "/settings/config/{instid}/academics/programs",
                                () => entity.ProgramName, value => entity.ProgramName = value, () => entity.ProgramName);
                            AddReadOnlyTextItem(group, 2, "CampusName", _loc["CAMPUS"], "campusId", "/settings/config/{instid}/institution/campuses",
                                () => entity.CampusName, value => entity.CampusName = value, () => entity.CampusName);
                            // StatusName, DegreeName and GradeScaleName have no settings link, so
                            // they use the plain disabled item bound by field name to entity.
                            AddDisabledItem(group, 3, "StatusName", _loc["STATUS"]);
                            AddDisabledItem(group, 4, "DegreeName", _loc["DEGREE"]);
                            AddReadOnlyTextItem(group, 5, "StartTermName", _loc["START_TERM"], "startTermId", "/settings/config/{instid}/academics/terms",
                                () => entity.StartTermName, value => entity.StartTermName = value, () => entity.StartTermName);
                            AddReadOnlyTextItem(group, 6, "ShiftName", _loc["SHIFT"], "shiftId", "/settings/config/0/academics/shifts",
                                () => entity.ShiftName, value => entity.ShiftName = value, () => entity.ShiftName);
                            AddReadOnlyTextItem(group, 7, "FeeScheduleName", _loc["FEE_SCHEDULE"], "feeschedid", "/settings/config/{instid}/studentaccounts/feeschedules",
                                () => entity.FeeScheduleName, value => entity.FeeScheduleName = value, () => entity.FeeScheduleName);
                            AddReadOnlyTextItem(group, 8, "GradeLevelName", _loc["GRADE_LEVEL"], "gradeLevelId", "/settings/config/{instid}/academics/gradelevels",
                                () => entity.GradeLevelName, value => entity.GradeLevelName = value, () => entity.GradeLevelName);
                            AddDisabledItem(group, 9, "GradeScaleName", _loc["GRADE_SCALE"]);

                            // The advisor is built by hand because advisorName is a field on this
                            // component, not a property of entity. AddDisabledItem can only bind
                            // to model properties by name.
                            group.OpenComponent<FormItem>(10);
                            group.AddAttribute(11, "Template", (RenderFragment)(template =>
                            {
                                template.OpenElement(0, "label");
                                template.AddAttribute(1, "class", "k-label k-form-label");
                                template.AddAttribute(2, "for", "advisor");
                                template.AddContent(3, (string)_loc["ADVISOR"]);
                                template.CloseElement();
                                template.OpenComponent<TelerikTextBox>(4);
                                template.AddAttribute(5, "Enabled", false);
                                template.AddAttribute(6, "Id", "advisor");
                                template.AddAttribute(7, "Value", advisorName);
                                template.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => advisorName = value));
                                template.AddAttribute(9, "ValueExpression", (Expression<Func<string>>)(() => advisorName));
                                template.CloseComponent();
                            }));
                            group.CloseComponent();
                        }));
                        items.CloseComponent();

                        // The dates group binds to entity's preformatted "...Text" properties
                        // rather than to the date values themselves, so each disabled box shows a
                        // text value.
                        items.OpenComponent<FormGroup>(5);
                        items.AddAttribute(6, "Columns", 3);
                        items.AddAttribute(7, "ColumnSpacing", "20px");
                        items.AddAttribute(8, "LabelText", (string)_loc["DATES"]);
                        items.AddAttribute(9, "ChildContent", (RenderFragment)(group =>
                        {
                            // Each field name here must match a property on StudentDetailModel, or
                            // that box renders with no value.
                            AddDisabledItem(group, 0, "DateEnrolledText", _loc["DATE_ENROLLED"]);
                            AddDisabledItem(group, 1, "ExpectedStartDateText", _loc["EXPECTED_START"]);
                            AddDisabledItem(group, 2, "StartDateText", _loc["DATE_STARTED"]);
                            AddDisabledItem(group, 3, "LastDateAttendedText", _loc["LAST_DAY_ATTENDED"]);
                            AddDisabledItem(group, 4, "ExpectedCompletionDateText", _loc["EXPECTED_COMPLETION_DATE"]);
                            AddDisabledItem(group, 5, "CompletionDateText", _loc["ACTUAL_COMPLETION_DATE"]);
                            AddDisabledItem(group, 6, "LOAStartDateText", _loc["LOA_START_DATE"]);
                            AddDisabledItem(group, 7, "LOAEndDateText", _loc["LOA_END_DATE"]);
                            AddDisabledItem(group, 8, "WithdrawalDateText", _loc["WITHDRAWAL_DATE"]);
                            AddDisabledItem(group, 9, "OriginalExpectedStartDateText", _loc["ENROLLMENT_ORIGINAL_EXPECTED_START"]);
                            AddDisabledItem(group, 10, "OriginalExpectedCompletionDateText", _loc["ENROLLMENT_ORIGINAL_EXPECTED_COMPLETION"]);
                        }));
                        items.CloseComponent();
                    }));
                    body.AddAttribute(3, "FormButtons", EmptyContent);
                    body.CloseComponent();
                }));
                stack.CloseComponent();

                // The stack's sequence numbers continue at 6, 10 and 14 for the later cards, so
                // each card keeps a distinct place in the diff.
                stack.OpenComponent<CollapseCard>(6);
                stack.AddAttribute(7, "LabelText", (string)_loc["PROGRAM_SUMMARY"]);
                stack.AddAttribute(8, "HeaderContent", EmptyContent);
                stack.AddAttribute(9, "BodyContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(0);
                    body.AddAttribute(1, "Model", entity);
                    body.AddAttribute(2, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormGroup>(0);
                        items.AddAttribute(1, "Columns", 3);
                        items.AddAttribute(2, "ColumnSpacing", "20px");
                        items.AddAttribute(3, "LabelText", (string)_loc["ENROLLMENT_PROGRESS"]);
                        items.AddAttribute(4, "ChildContent", (RenderFragment)(group =>
                        {
                            // The field's value is a code, so a template shows its label instead.
                            // For example, entity.CurrentEnrollmentLevel "H" renders the localized
                            // HALF_TIME text in the disabled input.
                            group.OpenComponent<FormItem>(0);
                            group.AddAttribute(1, "Enabled", false);
                            group.AddAttribute(2, "Field", "CurrentEnrollmentLevel");
                            group.AddAttribute(3, "LabelText", (string)_loc["ENROLLMENT_LEVEL_STATUS"]);
                            group.AddAttribute(4, "Template", (RenderFragment)(template =>
                            {
                                template.OpenElement(0, "label");
                                template.AddAttribute(1, "class", "k-label k-form-label");
                                template.AddAttribute(2, "for", "enrollment-level-name");
                                template.AddContent(3, (string)_loc["ENROLLMENT_LEVEL_STATUS"]);
                                template.CloseElement();
                                template.OpenElement(4, "div");
                                template.AddAttribute(5, "class", "k-form-field-wrap");
                                template.OpenElement(6, "span");
                                // Hand-written markup copies the classes and aria attributes of a
                                // disabled Telerik text box, so this field matches the others
                                // while showing a value mapped from a code rather than a model
                                // property.
                                template.AddAttribute(7, "class", "k-textbox k-input k-disabled telerik-blazor k-input-solid k-rounded-md k-input-md");
                                template.OpenElement(8, "input");
                                template.AddAttribute(9, "id", "enrollment-level-name");
                                template.AddAttribute(10, "type", "text");
                                template.AddAttribute(11, "disabled", "disabled");
                                template.AddAttribute(12, "class", "k-input-inner");
                                template.AddAttribute(13, "dir", "ltr");
                                template.AddAttribute(14, "aria-disabled", "true");
                                template.AddAttribute(15, "aria-readonly", "false");
                                template.AddAttribute(16, "aria-invalid", "false");
                                template.AddAttribute(17, "tabindex", "-1");
                                template.AddAttribute(18, "value", GetEnrollmentLevelName(entity.CurrentEnrollmentLevel));
                                template.CloseElement();
                                template.CloseElement();
                                template.CloseElement();
                            }));
                            group.CloseComponent();

                            // Current term, standing, hours, attendance and SAP status are all
                            // entity text properties, shown as disabled items bound by name.
                            AddDisabledItem(group, 5, "CurrentTermName", _loc["CURRENT_TERM"]);
                            AddDisabledItem(group, 6, "AcademicStandingStatusName", _loc["ACADEMIC_STANDING_STATUS"]);
                            AddDisabledItem(group, 7, "HoursAttemptedText", _loc["HOURS_ATTEMPTED"]);
                            AddDisabledItem(group, 8, "HoursEarnedText", _loc["HOURS_EARNED"]);
                            AddDisabledItem(group, 9, "HoursTakingText", _loc["CURRENTLY_TAKING"]);
                            AddDisabledItem(group, 10, "PercentAttendedText", _loc["PERCENT_ATTENDED"]);
                            AddDisabledItem(group, 11, "SapStatusName", _loc["SAP_STATUS"]);

                            // Every GPA gets the same sequence numbers 12 to 14 inside the loop.
                            // Blazor allows repeated sequences in a loop, but items have no key,
                            // so a change in the GPA list's order makes existing boxes get reused
                            // for different GPAs.
                            foreach (var gpa in entity.Gpas)
                            {
                                group.OpenComponent<FormItem>(12);
                                group.AddAttribute(13, "Enabled", false);
                                group.AddAttribute(14, "Template", (RenderFragment)(template =>
                                {
                                    template.OpenElement(0, "label");
                                    template.AddContent(1, gpa.GpaName);
                                    template.CloseElement();
                                    template.OpenComponent<TelerikNumericTextBox<decimal>>(2);
                                    template.AddAttribute(3, "Enabled", false);
                                    template.AddAttribute(4, "Arrows", false);
                                    // Each GPA box shows gpa.Gpa from its own loop item, because
                                    // the template lambda captures that iteration's gpa variable.
                                    template.AddAttribute(5, "Value", gpa.Gpa);
                                    // The box is disabled, so this callback only satisfies the
                                    // two-way binding the numeric box expects.
                                    template.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => gpa.Gpa = value));
                                    template.AddAttribute(7, "ValueExpression", (Expression<Func<decimal>>)(() => gpa.Gpa));
                                    template.CloseComponent();
                                }));
                                group.CloseComponent();
                            }
                        }));
                        items.CloseComponent();

                        // The designations list comes from a separate component given the student
                        // id with editing turned off; it receives the current id on each render.
                        items.OpenComponent<FormItem>(5);
                        items.AddAttribute(6, "Template", (RenderFragment)(template =>
                        {
                            template.OpenComponent<StudentDesignations>(0);
                            template.AddAttribute(1, "AllowEdit", false);
                            template.AddAttribute(2, "id", id);
                            template.CloseComponent();
                        }));
                        items.CloseComponent();
                    }));
                    body.AddAttribute(3, "FormButtons", EmptyContent);
                    body.CloseComponent();
                }));
                stack.CloseComponent();

                // The term summary card delegates entirely to the StudentTerms component, passing
                // only the route id.
                stack.OpenComponent<CollapseCard>(10);
                stack.AddAttribute(11, "LabelText", (string)_loc["TERM_SUMMARY"]);
                stack.AddAttribute(12, "HeaderContent", EmptyContent);
                stack.AddAttribute(13, "BodyContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<StudentTerms>(0);
                    body.AddAttribute(1, "id", id);
                    body.CloseComponent();
                }));
                stack.CloseComponent();

                // The overall summary shows two student-level original dates, as opposed to the
                // enrollment-level original dates in the first card.
                stack.OpenComponent<CollapseCard>(14);
                stack.AddAttribute(15, "LabelText", (string)_loc["OVERALL_SUMMARY"]);
                stack.AddAttribute(16, "HeaderContent", EmptyContent);
                stack.AddAttribute(17, "BodyContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(0);
                    body.AddAttribute(1, "Model", entity);
                    body.AddAttribute(2, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormGroup>(0);
                        items.AddAttribute(1, "Columns", 3);
                        items.AddAttribute(2, "ColumnSpacing", "20px");
                        items.AddAttribute(3, "LabelText", (string)_loc["STUDENT_OVERALL"]);
                        items.AddAttribute(4, "ChildContent", (RenderFragment)(group =>
                        {
                            AddDisabledItem(group, 0, "OriginalOverallExpectedStartDateText", _loc["STUDENT_ORIGINAL_EXPECTED_START"]);
                            AddDisabledItem(group, 1, "OriginalOverallExpectedCompletionDateText", _loc["STUDENT_ORIGINAL_EXPECTED_COMPLETION"]);
                        }));
                        items.CloseComponent();
                    }));
                    body.AddAttribute(3, "FormButtons", EmptyContent);
                    body.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a disabled text box with a SetupLabel that links to the given settings route.
        /// The getter, setter and expression must all point at the same property, or the form's
        /// field tracking and the shown value will disagree.
        /// </summary>
        private void AddReadOnlyTextItem(RenderTreeBuilder builder, int sequence, string field, string label, string inputId, string route,
            Func<string> getValue, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            // Each call opens a region at the caller's sequence, so repeated calls in one group
            // can reuse the inner numbers 0 to 9.
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "LabelText", label);
            builder.AddAttribute(3, "Template", (RenderFragment)(template =>
            {
                // SetupLabel's For and the text box Id both use inputId. For example, "catalogId"
                // links the label to the catalog box; the label also carries the settings route
                // for that item.
                template.OpenComponent<SetupLabel>(0);
                template.AddAttribute(1, "For", inputId);
                template.AddAttribute(2, "Route", route);
                template.AddAttribute(3, "Name", label);
                template.CloseComponent();
                template.OpenComponent<TelerikTextBox>(4);
                template.AddAttribute(5, "Id", inputId);
                template.AddAttribute(6, "Enabled", false);
                // getValue is called while the fragment renders, so the box shows the property's
                // value as of that render.
                template.AddAttribute(7, "Value", getValue());
                // The box is disabled, so setValue runs only if the value is changed
                // programmatically.
                template.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                template.AddAttribute(9, "ValueExpression", valueExpression);
                template.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Disabled item bound by field name to the form model; the name must match a property on
        /// that model, or the form item has no value to show.
        /// </summary>
        private void AddDisabledItem(RenderTreeBuilder builder, int sequence, string field, string label)
        {
            // With no Template, the FormItem renders its default editor for the named property's
            // type, disabled by Enabled false.
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Enabled", false);
            builder.AddAttribute(2, "Field", field);
            builder.AddAttribute(3, "LabelText", label);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same as AddDisabledItem but enabled. It is called only for the three date fields in the
        /// edit form, which bind by name to programChangeEntity.
        /// </summary>
        private void AddFormItem(RenderTreeBuilder builder, int sequence, string field, string label)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "LabelText", label);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// iconMarkup is inserted as raw markup, so only fixed markup strings should be passed; the
        /// label goes through AddContent and is encoded.
        /// </summary>
        private void AddMenuItem(RenderTreeBuilder builder, int sequence, string itemText, string iconMarkup, string label)
        {
            // Each item gets its own region, and the "split-item-format" class is applied to all
            // four items the same way.
            builder.OpenRegion(sequence);
            builder.OpenComponent<DropDownButtonItem>(0);
            builder.AddAttribute(1, "Class", "split-item-format");
            // itemText is captured per item, so each menu entry dispatches its own key to
            // HandleMenuClick.
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMenuClick(itemText)));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "span");
                // The icon markup is followed by a non-breaking-space entity, which is written as
                // markup so it renders as spacing rather than literal text.
                content.AddMarkupContent(1, iconMarkup + " &nbsp;  ");
                content.AddContent(2, label);
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }


        protected override async Task OnParametersSetAsync()
        {
            // Blazor calls this on every parameter set, including right after OnInitializedAsync.
            // Comparing the loaded entity's Id to the route id reloads only when the page is
            // reused for a different student; without the check every parent re-render would
            // refetch.
            if ( entity.Id != id)
			{
                // The Id is set before the await so a second parameter pass arriving while
                // RefreshDetails is still running sees a match and does not start a duplicate
                // load.
                entity.Id = id;
                // RefreshDetails reads the id parameter itself, so it loads the student the route
                // now names.
                await RefreshDetails();
            }
        }


         


        /// <summary>
        /// The levels list is cleared first so a second initialization cannot add duplicate
        /// entries.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _enrollmentLevels.Clear();
            // The codes N, F, H, Q and L pair with localized labels here. GetEnrollmentLevelName
            // covers F, H, Q and L and falls back to NONE for everything else.
            _enrollmentLevels.Add(new KeyValuePair<string, string>("N", _loc["NONE"]));
            _enrollmentLevels.Add(new KeyValuePair<string, string>("F", _loc["FULL_TIME"]));
            _enrollmentLevels.Add(new KeyValuePair<string, string>("H", _loc["HALF_TIME"]));
            _enrollmentLevels.Add(new KeyValuePair<string, string>("Q", _loc["TIME"]));
            _enrollmentLevels.Add(new KeyValuePair<string, string>("L", _loc["LESS_THAN_HALF"]));

            // The first load runs here; OnParametersSetAsync then finds entity.Id already equal to
            // id and skips a second fetch only if this run has already set it, otherwise both may
            // load.
            await RefreshDetails();
        }

        /// <summary>
        /// Steps run in order: load details, pick the primary advisor, load advisors, store the
        /// institution in the session, load fee schedules, then fill the fee schedule name. It is
        /// called on first load, on a route id change, when opening the edit form, and after a
        /// successful save.
        /// </summary>
        private async Task RefreshDetails()
        {
            // This replaces the whole entity object, so any form bound to the old instance is
            // rebound on the next render; edits made in the read-only cards are discarded here.
            entity = await _studentService.GetDetailsAsync(id);

            // Only the primary advisor is shown. With no primary advisor, or an empty Advisors
            // list, advisorName becomes null and the text box shows blank.
            var enrolledAdvisor = entity.Advisors.FirstOrDefault(w => w.IsPrimary);
            advisorName = enrolledAdvisor?.Name;

            // The full advisor list is fetched again on every refresh, including each time the
            // edit form is opened and after each save.
            List<AdvisorListModel> advisorlist = await _advisorsService.GetListAsync();
            // Only advisors whose AdvisementArea equals "academics" exactly are offered; the
            // comparison is case-sensitive. DistinctBy keeps the first row per Id, so an advisor
            // listed twice appears once in the combo box. Each option already carries AddOrReplace
            // "R", IsPrimary true and this student's id.
            _advisorsData = advisorlist.Where(w => w.AdvisementArea == "academics").Select(a => new AdvisorEditModel
            {
                Name = a.Name,
                Id = a.Id,
                AdvisementArea = "academics",
                PersonId = a.PersonId,
                AddOrReplace = "R",
                IsPrimary = true,
                StudentList = new List<int> { id }
            }).DistinctBy(a => a.Id).ToList();

            ((IJSInProcessRuntime)JSRuntime).InvokeVoid("saveUserSessionSetting", "selected-institution", entity.InstitutionId.ToString());

            // Fee schedules are loaded after the entity because the request passes
            // entity.FeeScheduleId; running it first would send the previous student's id or zero.
            await GetFeeSchedules();


            //It is already rendered at this point, so we must set the fee schedule name based on the feeschedule id
            entity.FeeScheduleName = _feeSchedulesData.FirstOrDefault(w => w.Id == entity.FeeScheduleId)?.Name;


        }


        /// <summary>
        /// Called only from RefreshDetails, after entity has been replaced, so entity.FeeScheduleId
        /// belongs to the student just loaded.
        /// </summary>
        private async Task GetFeeSchedules()
        {
            // The current FeeScheduleId is passed along with the flag, so the returned list can
            // contain the student's own schedule even where the flag alone would leave it out; the
            // name lookup in RefreshDetails depends on that.
            _feeSchedulesData = await _feeService.GetFeeSchedulesAsync(true, entity.FeeScheduleId);
        }

        /// <summary>
        /// Runs only from the edit form's OnValidSubmit, so by the time it runs the form has
        /// already passed validation.
        /// </summary>
        private async Task HandleSaveProgramEdit()
        {
            // On failure the edit form stays open with the entered values and the response body is
            // shown as the error detail.
            var response = await _studentService.ChangeProgramAsync(programChangeEntity);
            // IsSuccessStatusCode covers status codes 200 to 299; any other status falls into the
            // error branch.
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["PROGRAM_CHANGES_SAVED"]);
                // Reload happens before leaving edit mode so the read-only cards render the saved
                // values, not the values loaded before the edit.
                await RefreshDetails();
                showProgramEdit = false;
            }
            else
            {
                var error = await response.Content.ReadAsStringAsync();
                // The response body is shown as is; an empty body leaves the error detail blank.
                notifier.ShowError(_loc["SAVE_FAILED"], error);
            }
        }

        /// <summary>
        /// Cancelling only switches back to the cards. It does not reload entity, because the edit
        /// form never wrote into entity.
        /// </summary>
        private void HandleCancelProgramEdit()
        {
            showProgramEdit = false;
        }

        /// <summary>
        /// Any code other than F, H, Q or L, including null or empty, shows as NONE. These codes
        /// must match the _enrollmentLevels list built in OnInitializedAsync.
        /// </summary>
        private string GetEnrollmentLevelName(string enrollmentLevelId)
        {
            // The result starts as the NONE label and the switch overwrites it for known codes.
            // For example, "Q" returns the TIME label and "X" returns NONE.
            string name = _loc["NONE"];
            switch (enrollmentLevelId)
            {
                case "F":
                    name = _loc["FULL_TIME"];
                    break;
                case "H":
                    name = _loc["HALF_TIME"];
                    break;
                case "Q":
                    name = _loc["TIME"];
                    break;
                case "L":
                    name = _loc["LESS_THAN_HALF"];
                    break;
                default:
                    break;

            }

            return name;
        }

        /// <summary>
        /// The item texts must match the keys passed to AddMenuItem; an unknown text does nothing.
        /// </summary>
        private async Task HandleMenuClick(string itemText)
        {
            // The checks are separate ifs, not else-ifs, but one string can equal at most one key,
            // so at most one branch runs per click.
            if (itemText == "Edit")
            {
                await EditCurrentEnrollment();
            }

            if (itemText == "Transfer")
            {
                // Transfer and new-enrollment pages are reached by appending to the current URI,
                // so this relies on the URI having no query string or trailing slash.
                navigationManager.NavigateTo(navigationManager.Uri + "/transfer");
            }

            if (itemText == "AddNew")
            {
                // For example, a current URI ending in /students/12/enrollment leads to one ending
                // in /students/12/enrollment/new.
                navigationManager.NavigateTo(navigationManager.Uri + "/new");
            }

            if (itemText == "Delete")
            {
                // This only opens the confirmation window; the delete request is sent later from
                // that window's form submit.
                HandleDeleteStudent();
            }
        }

        /// <summary>
        /// Holds one CSS class per card name, written by HandleCardToggleChange.
        /// </summary>
        Dictionary<string, string> cardClasses { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// The key is the card's name and the value the CSS class; a repeated toggle for the same
        /// card overwrites its entry.
        /// </summary>
        private void HandleCardToggleChange(Tuple<string, bool> toggleState)
        {
            // For example, a toggle of ("details", true) stores "cardVisible" under "details", and
            // a later ("details", false) replaces it with "cardHidden".
            cardClasses[toggleState.Item1] = toggleState.Item2 ? "cardVisible" : "cardHidden";
        }

        /// <summary>
        /// Setting the flag is enough to show the window, because BuildRenderTree passes
        /// showDeletePopup to its Visible attribute on the next render.
        /// </summary>
        private void HandleDeleteStudent()
        {
            showDeletePopup = true;
        }

        /// <summary>
        /// The delete targets entity.Id, which OnParametersSetAsync keeps equal to the route id. On
        /// success the popup closes and the page navigates to the site root, since this student
        /// page no longer has a record to show.
        /// </summary>
        private async Task HandleSaveStudentDelete()
        {
            // The named client supplies its base address, and the request path is relative to it.
            // For entity.Id 12 the request is DELETE Students/12 against that base.
            var academicsClient = _httpClientFactory.CreateClient("AcademicsAPI");
            try
            {
                // Network or client exceptions are caught below so a failed request shows a
                // message instead of breaking the component; a non-success status instead shows
                // the response body.
                var response = await academicsClient.DeleteAsync($"Students/{entity.Id}");
                if (response.IsSuccessStatusCode)
                {
                    notifier.ShowSuccess(_loc["STUDENT_ENROLLMENT_DELETED"]);
                    // The window is hidden before navigating, so it is already closed if the
                    // component renders again before the navigation completes.
                    showDeletePopup = false;
                    navigationManager.NavigateTo("/");
                }
                else
                {
                    var error = await response.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["COULD_NOT_DELETE_THIS_STUDENT_ENROLLMENT"], error);
                }
            }
            catch (Exception ex)
            {
                // On an exception the localized message and the exception's message are joined by
                // two spaces into one line, with no separate detail.
                notifier.ShowError($"{_loc["COULD_NOT_DELETE_THIS_STUDENT_ENROLLMENT"]}  {ex.Message}");
            }
        }

        /// <summary>
        /// Only hides the window; the text typed into deleteModel stays for the next time it opens.
        /// </summary>
        private void HandleCancelStudentDelete()
        {
            showDeletePopup = false;
        }

        /// <summary>
        /// Reached from the "Edit" menu key. It reloads first, then copies entity's current values
        /// into a new change model, then switches to edit mode.
        /// </summary>
        private async Task EditCurrentEnrollment()
        {

            // Details are reloaded before the edit model is built so the form starts from server
            // values, not from whatever was last rendered.
            await RefreshDetails();
            // A new model is made on each edit so a cancelled edit leaves nothing behind for the
            // next one. DateEffective starts at now, which sits at the picker's Max, and a null
            // ExpectedStartDate becomes DateTime default.
            programChangeEntity = new StudentProgramChangeModel
            {
                StudentId = entity.Id,
                PersonId = entity.PersonId,
                StartTermId = entity.StartTermId,
                GradeLevelId = entity.GradeLevelId,
                ShiftId = entity.ShiftId,
                StatusId = entity.StatusId,
                FeeScheduleId = entity.FeeScheduleId,
                DateEffective = DateTimeOffset.Now,
                ExpectedCompletionDate = entity.ExpectedCompletionDate,
                ExpectedStartDate = entity.ExpectedStartDate.GetValueOrDefault(),
                DateEnrolled = entity.DateEnrolled,
                CurrentEnrollmentLevel = entity.CurrentEnrollmentLevel ?? "N",
                AdvisorId = entity.Advisors.FirstOrDefault(w => w.IsPrimary)?.Id
            };

            // Set last so the edit form is never rendered against the previous
            // programChangeEntity.
            showProgramEdit = true;

        }

        /// <summary>
        /// A plain data type holding an Id, an optional ParentId and Text; it is the element type
        /// of the public MenuItems list.
        /// </summary>
        public class MenuItem
        {
            public int Id { get; set; }
            public int? ParentId { get; set; }
            public string Text { get; set; }
        }

        /// <summary>
        /// The delete window's form model. Its single property is bound by the field name
        /// "ConfirmDelete", and its validation attributes control whether OnValidSubmit fires.
        /// </summary>
        private class DeleteModel
        {
            /// <summary>
            /// Range over string compares with IComparable, so min and max both "delete" accept
            /// only that exact value; with the default ordinal-or-culture comparison a different
            /// case such as "Delete" may fail. Required rejects null and empty before Range runs,
            /// so submitting an empty box never reaches HandleSaveStudentDelete.
            /// </summary>
            [Required(AllowEmptyStrings = false, ErrorMessage = "Type 'delete' to confirm.")]
            [Range(typeof(string), "delete", "delete", ErrorMessage = "Type 'delete' to confirm.")]
            public string ConfirmDelete { get; set; }
        }
    }
}
