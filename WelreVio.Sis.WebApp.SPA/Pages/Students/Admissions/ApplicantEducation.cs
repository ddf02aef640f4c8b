/*
 * Shows and edits one applicant's education as a Blazor component whose markup is built by hand
 * with RenderTreeBuilder. It has two views on one card: the applicant form (education level, a
 * high-school grid, post-secondary level and a transfer-institution grid) and a detail form for a
 * single high-school row. RefreshPage fills the shared state: the applicant entity, the
 * institution and course lists, and the high-school lookup. It runs on first load and again
 * whenever the route's student id changes. High-school rows are added, edited and removed only in
 * memory on entity.StudentHighSchools, and they reach the server only when SaveItem sends the
 * whole entity. Institution rows are edited on another route, and SaveItem runs before each
 * navigation there. _viewHighSchoolDetails, _isEdit and _studentHighSchool carry state between the
 * grid handlers and the detail form, so they are set together before each view switch.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Admissions;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions;

/// <summary>
/// The int constraint in the route means only numeric ids match this page, and that segment is
/// bound to StudentId.
/// </summary>
[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/education")]
public class ApplicantEducation : ComponentBase
{
    /// <summary>
    /// Comes from the route segment. OnParametersSetAsync compares it with _studentId to tell when
    /// another student is shown.
    /// </summary>
    [Parameter]
    public int StudentId { get; set; }

    /// <summary>
    /// Raised with StudentId only after UpdateEducationInfoAsync returns 200, so a listener learns
    /// about successful saves only.
    /// </summary>
    [Parameter]
    public EventCallback<int> OnSaved { get; set; }

    /// <summary>
    /// Gets the success and error messages from SaveItem.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent? notifier { get; set; }
    /// <summary>
    /// When true, the fieldsets are disabled, the form buttons get the flag, a Close button is
    /// shown and RemoveHighSchool does nothing.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    [Inject] IJSRuntime _jsRuntime { get; set; } = default!;
    /// <summary>
    /// Used for the summary route when leaving and for the institution editor route, always with
    /// client-side navigation.
    /// </summary>
    [Inject] NavigationManager _navigationManager { get; set; } = default!;

    /// <summary>
    /// Gives the high schools for the applicant's institution, which feed the combo box and the
    /// name lookup in SaveHighSchool.
    /// </summary>
    [Inject]
    IHighSchoolsService _highSchoolService { get; set; } = default!;

    /// <summary>
    /// Loads the applicant and the related transfer lists, and saves the education data in one
    /// update call.
    /// </summary>
    [Inject]
    IApplicantsService _applicantService { get; set; } = default!;

    /// <summary>
    /// All visible text comes from resource keys through this localizer, including the radio option
    /// names built at initialization.
    /// </summary>
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    /// <summary>
    /// Model for the applicant form. RefreshPage replaces it with the service result.
    /// StudentHighSchools is edited in place, and SaveItem adds merged institution and course
    /// entries to ApplicantInstitutions and ApplicantCourses before saving.
    /// </summary>
    private ApplicantEditModel entity { get; set; } = new ApplicantEditModel();
    /// <summary>
    /// Data for the institution grid, kept apart from entity.ApplicantInstitutions. Rows reach the
    /// entity only through the merge in SaveItem.
    /// </summary>
    private List<ApplicantTransferInstitutionModel> _applicantInstitutions { get; set; } = new List<ApplicantTransferInstitutionModel>();
    /// <summary>
    /// Loaded with the applicant but never shown here. SaveItem copies these rows into
    /// entity.ApplicantCourses.
    /// </summary>
    private List<ApplicantTransferCourseModel> _applicantTransferCoursesData { get; set; } = new List<ApplicantTransferCourseModel>();

    /// <summary>
    /// The student id last loaded. It lets OnParametersSetAsync skip a reload when the route id has
    /// not changed.
    /// </summary>
    private int _studentId { get; set; }

    private List<SelectOptionModel> educationLevels { get; set; } = new List<SelectOptionModel>();
    private List<SelectOptionModel> higherEdOptions { get; set; } = new List<SelectOptionModel>();
    /// <summary>
    /// High schools for the applicant's institution. They are used both as combo box data and to
    /// fill in the name of a picked school.
    /// </summary>
    private List<HighSchoolListModel> _highSchools { get; set; } = new List<HighSchoolListModel>();
    /// <summary>
    /// Model for the detail form. It is either a fresh blank model or the row object taken from
    /// entity.StudentHighSchools, depending on _isEdit.
    /// </summary>
    private StudentHighSchoolModel _studentHighSchool { get; set; } = new StudentHighSchoolModel();

    private bool _viewHighSchoolDetails { get; set; }
    /// <summary>
    /// False means SaveHighSchool appends a copy of the form model. True means the form is already
    /// editing a row in place.
    /// </summary>
    private bool _isEdit { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals because Blazor's diff matches frames by them. Each one
    /// must stay constant for its position and unique within the builder, across nested fragments
    /// too.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The outer div wraps whichever view is active, so the padding class holds for both.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pb-4");
        // One component switches between two views on this flag: the applicant form and the single
        // high-school detail form. Only one is ever in the tree.
        if (!_viewHighSchoolDetails)
        {
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    // string.Format puts FullName into the resource's {0} placeholder. Before
                    // RefreshPage finishes, the first render uses the default model's name.
                    header.AddContent(6, string.Format(_loc["P_APPLICANT_EDUCATION"].Value, entity.FullName));
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(8);
                card.AddAttribute(9, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(10, "fieldset");
                    // A disabled fieldset blocks native inputs while the page is read-only. The
                    // post-secondary radio group also gets Enabled=!isReadonly, because the
                    // component may not follow the fieldset.
                    body.AddAttribute(11, "disabled", isReadonly);
                    body.OpenComponent<TelerikForm>(12);
                    body.AddComponentParameter(13, "Model", entity);
                    // The form calls SaveItem only after its EditContext validates. Its bool
                    // result is ignored here, and only the navigation handlers use it.
                    body.AddComponentParameter(14, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
                    // The template's child frames take sequence numbers from the same pool as
                    // BuildRenderTree. Keep them unique when adding items.
                    body.AddAttribute(15, "FormItems", (RenderFragment)RenderEducationFormItems);
                    // Sequence numbers jump to 201 after the form items, which take 16–200, so
                    // every sequence stays unique within this builder.
                    body.AddAttribute(201, "FormButtons", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<FormButtonsComponent>(202);
                        buttons.AddComponentParameter(203, "isReadonly", isReadonly);
                        // Cancel leaves for the student summary without saving, so unsaved
                        // high-school edits in entity are dropped when the page reloads.
                        buttons.AddComponentParameter(204, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
                        buttons.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    // In read-only mode an extra Close button is offered, which uses the same
                    // return route as Cancel.
                    if (isReadonly)
                    {
                        // The Close button is added after the fieldset closes, so the disabled
                        // fieldset does not disable it and it stays usable in read-only mode.
                        body.OpenElement(205, "div");
                        body.AddAttribute(206, "class", "pt-2");
                        body.OpenComponent<TelerikButton>(207);
                        body.AddComponentParameter(208, "ButtonType", ButtonType.Button);
                        body.AddComponentParameter(209, "Icon", FontIcon.Cancel);
                        body.AddComponentParameter(210, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
                        body.AddAttribute(211, "ChildContent", (RenderFragment)(content =>
                        {
                            content.AddContent(212, _loc["CLOSE"].Value);
                        }));
                        body.CloseComponent();
                        body.CloseElement();
                    }
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            // The detail view uses its own sequence range, 213 to 303, apart from the applicant
            // view, because both branches share the same builder.
            builder.OpenComponent<TelerikCard>(213);
            builder.AddAttribute(214, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(215);
                card.AddAttribute(216, "ChildContent", (RenderFragment)(header =>
                {
                    header.AddContent(217, _loc["HIGH_SCHOOL_DETAILS"].Value);
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(219);
                card.AddAttribute(220, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(221, "fieldset");
                    body.AddAttribute(222, "disabled", isReadonly);
                    body.OpenComponent<TelerikForm>(223);
                    // In edit mode this is the very object shown in the grid row, so typing here
                    // changes that row directly.
                    body.AddComponentParameter(224, "Model", _studentHighSchool);
                    // SaveHighSchool only updates the in-memory list and switches back. Nothing is
                    // sent to the server until the applicant form is saved.
                    body.AddComponentParameter(225, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveHighSchool));
                    body.AddAttribute(226, "FormItems", (RenderFragment)RenderHighSchoolFormItems);
                    body.AddAttribute(300, "FormButtons", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<FormButtonsComponent>(301);
                        buttons.AddComponentParameter(302, "isReadonly", isReadonly);
                        // Cancel here goes back to the applicant view instead of leaving the page.
                        // The read-only Close button exists only in the applicant view.
                        buttons.AddComponentParameter(303, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, CancelEditHighSchool));
                        buttons.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Rendered inside the applicant form with sequences 16 to 200. It reads entity.CollegeLevelId
    /// on every render, so a new radio choice re-renders this component through its EventCallback,
    /// and the institution group appears or disappears at once.
    /// </summary>
    private void RenderEducationFormItems(RenderTreeBuilder items)
    {
        items.OpenComponent<FormGroup>(16);
        items.AddComponentParameter(17, "LabelText", _loc["PREVIOUS_EDUCATION"].Value);
        items.AddComponentParameter(18, "Columns", 1);
        items.AddComponentParameter(19, "ColumnSpacing", "20px");
        items.AddAttribute(20, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<FormItem>(21);
            group.AddComponentParameter(22, "Field", "EducationLevelId");
            group.AddAttribute(23, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(24, "label");
                template.AddAttribute(25, "class", "k-label k-form-label");
                // The Template replaces the item's default label, so the label is drawn here and
                // the asterisk is plain text.
                template.AddContent(26, $"{_loc["EDUCATION_LEVEL"]} *");
                template.CloseElement();
                // The value type is int?, so EducationLevelId stays null until an option is
                // clicked.
                template.OpenComponent<TelerikRadioGroup<SelectOptionModel, int?>>(28);
                template.AddComponentParameter(29, "Layout", RadioGroupLayout.Horizontal);
                template.AddComponentParameter(30, "Data", educationLevels);
                template.AddComponentParameter(31, "TextField", "Name");
                template.AddComponentParameter(32, "ValueField", "Id");
                template.AddComponentParameter(33, "Value", entity.EducationLevelId);
                // The FormItem Template replaces the default editor, so the value, the change
                // callback and the expression are wired by hand. The expression lets validation
                // find the field.
                template.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { entity.EducationLevelId = value; }));
                template.AddComponentParameter(35, "ValueExpression", (Expression<Func<int?>>)(() => entity.EducationLevelId));
                template.CloseComponent();
            }));
            group.CloseComponent();

            // This item has no Field, so it holds the high-school grid without binding to any
            // model property. The sequences skip to 117 afterwards because the grid uses 39 to
            // 115.
            group.OpenComponent<FormItem>(37);
            group.AddAttribute(38, "Template", (RenderFragment)RenderHighSchoolGrid);
            group.CloseComponent();

            group.OpenComponent<FormItem>(117);
            group.AddComponentParameter(118, "Field", "CollegeLevelId");
            group.AddComponentParameter(119, "LabelText", _loc["POST_SECONDARY_EDUCATION"].Value);
            group.AddAttribute(120, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(121, "label");
                template.AddAttribute(122, "class", "k-label k-form-label");
                template.AddContent(123, $"{_loc["POST_SECONDARY_EDUCATION"]} *");
                template.CloseElement();
                // The second type argument, int?, lets CollegeLevelId be null. That null is what
                // keeps the institution group hidden before a choice is made.
                template.OpenComponent<TelerikRadioGroup<SelectOptionModel, int?>>(125);
                template.AddComponentParameter(126, "Layout", RadioGroupLayout.Horizontal);
                template.AddComponentParameter(127, "Data", higherEdOptions);
                template.AddComponentParameter(128, "TextField", "Name");
                template.AddComponentParameter(129, "ValueField", "Id");
                template.AddComponentParameter(130, "Enabled", !isReadonly);
                template.AddComponentParameter(131, "Value", entity.CollegeLevelId);
                template.AddComponentParameter(132, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { entity.CollegeLevelId = value; }));
                template.AddComponentParameter(133, "ValueExpression", (Expression<Func<int?>>)(() => entity.CollegeLevelId));
                template.CloseComponent();
            }));
            group.CloseComponent();
        }));
        items.CloseComponent();

        // The other-institutions grid appears only once a level above NO_COLLEGE (Id 1) is chosen.
        // A null CollegeLevelId compares as false, so the grid stays hidden until something is
        // picked.
        if (entity.CollegeLevelId > 1)
        {
            // This group and its items use sequences 134 to 200.
            items.OpenComponent<FormGroup>(134);
            items.AddComponentParameter(135, "LabelText", _loc["OTHER_INSTITUTIONS"].Value);
            items.AddAttribute(136, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(137);
                group.AddAttribute(138, "Template", (RenderFragment)RenderInstitutionGrid);
                group.CloseComponent();
                group.OpenComponent<FormItem>(199);
                // This empty item only pads the group's layout.
                group.AddAttribute(200, "Template", (RenderFragment)(template => { }));
                group.CloseComponent();
            }));
            items.CloseComponent();
        }
    }

    /// <summary>
    /// Binds the grid straight to entity.StudentHighSchools. Adds, edits and removals made by the
    /// handlers show here without a reload, and they are saved with the entity.
    /// </summary>
    private void RenderHighSchoolGrid(RenderTreeBuilder grid)
    {
        grid.OpenComponent<TelerikGrid<StudentHighSchoolModel>>(39);
        grid.AddComponentParameter(40, "Data", entity.StudentHighSchools);
        grid.AddComponentParameter(41, "Pageable", true);
        grid.AddComponentParameter(42, "Sortable", true);
        grid.AddComponentParameter(43, "Resizable", true);
        grid.AddComponentParameter(44, "Reorderable", true);
        grid.AddComponentParameter(45, "FilterMode", GridFilterMode.FilterMenu);
        // The export uses the grid's data, so it covers the in-memory rows, including those not
        // yet saved.
        grid.AddAttribute(46, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(47);
            export.AddComponentParameter(48, "FileName", "student-highschools-export");
            // AllPages exports every row, not just the current page.
            export.AddComponentParameter(49, "AllPages", true);
            export.CloseComponent();
        }));
        grid.AddAttribute(50, "GridToolBarTemplate", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<TelerikButton>(51);
            toolbar.AddComponentParameter(52, "ButtonType", ButtonType.Button);
            toolbar.AddComponentParameter(53, "Icon", FontIcon.Plus);
            // Opens the detail view with a blank model. It does not navigate, unlike the
            // institution grid's Add button.
            toolbar.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewHighSchoolClick));
            toolbar.AddAttribute(55, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(56, _loc["ADD_NEW"].Value);
            }));
            toolbar.CloseComponent();
            // The spacer pushes the Excel export button to the right-hand end of the toolbar.
            toolbar.AddMarkupContent(57, "<span class=\"k-toolbar-spacer\"></span>");
            toolbar.OpenComponent<GridCommandButton>(58);
            toolbar.AddComponentParameter(59, "Command", "ExcelExport");
            toolbar.AddAttribute(60, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(61, "i");
                content.AddAttribute(62, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(63, "style", "color: green;");
                content.AddAttribute(64, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            toolbar.CloseComponent();
        }));
        grid.AddAttribute(65, "GridColumns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridColumn>(66);
            columns.AddComponentParameter(67, "Field", "HighSchoolName");
            columns.AddComponentParameter(68, "Title", _loc["NAME"].Value);
            // The grid passes each row as object, so the template has to cast it back to the row
            // type.
            columns.AddAttribute(69, "Template", (RenderFragment<object>)(context => cell =>
            {
                // The cast with as assumes every row is a StudentHighSchoolModel. Any other row
                // type makes item null, and the onclick wiring then throws.
                var item = context as StudentHighSchoolModel;
                cell.OpenElement(70, "button");
                cell.AddAttribute(71, "style", "white-space: nowrap;");
                cell.AddAttribute(72, "class", "btn-link");
                // The name is a real button inside the fieldset, so read-only mode disables it.
                // Only the HighSchoolId is passed, and HandleSchoolNameClick finds the row again
                // by that id.
                cell.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSchoolNameClick(item.HighSchoolId)));
                cell.AddContent(74, item.HighSchoolName);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(76);
            columns.AddComponentParameter(77, "Field", "Graduated");
            columns.AddComponentParameter(78, "Title", _loc["GRADUATED"].Value);
            columns.AddComponentParameter(79, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(81);
            columns.AddComponentParameter(82, "Field", "GraduationDate");
            // {0:d} shows the date in the current culture's short date format.
            columns.AddComponentParameter(83, "DisplayFormat", "{0:d}");
            columns.AddComponentParameter(84, "Title", _loc["GRAD_DATE"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(86);
            columns.AddComponentParameter(87, "Field", "GPA");
            columns.AddComponentParameter(88, "Title", _loc["GPA"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(90);
            columns.AddComponentParameter(91, "Field", "GedAwarded");
            columns.AddComponentParameter(92, "Title", _loc["GED_AWARDED"].Value);
            columns.AddComponentParameter(93, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(95);
            columns.AddComponentParameter(96, "Field", "LastDateAttended");
            columns.AddComponentParameter(97, "DisplayFormat", "{0:d}");
            columns.AddComponentParameter(98, "Title", _loc["LAST_DATE_ATTENDED"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(100);
            columns.AddComponentParameter(101, "Field", "DateOfEnrollment");
            columns.AddComponentParameter(102, "DisplayFormat", "{0:d}");
            columns.AddComponentParameter(103, "Title", _loc["DATE_ENROLLMENT"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(105);
            columns.AddComponentParameter(106, "Field", "Notes");
            columns.AddComponentParameter(107, "Title", _loc["NOTES"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(109);
            columns.AddComponentParameter(110, "Width", "50px");
            columns.AddAttribute(111, "Template", (RenderFragment<object>)(context => cell =>
            {
                // The pattern match skips rendering the delete icon for rows of any other type,
                // instead of throwing.
                if (context is StudentHighSchoolModel item)
                {
                    cell.OpenElement(112, "span");
                    cell.AddAttribute(113, "style", "cursor: pointer;");
                    // The trash icon is a span, not a button, so the disabled fieldset does not
                    // block its click. That is why RemoveHighSchool checks isReadonly itself.
                    cell.AddAttribute(114, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveHighSchool(item)));
                    cell.AddMarkupContent(115, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();
        }));
        grid.CloseComponent();
    }

    /// <summary>
    /// Binds to _applicantInstitutions, not to the entity, and uses sequences 139 to 197. Both
    /// toolbar Add and the name link save the applicant first and then leave for the institution
    /// editor route.
    /// </summary>
    private void RenderInstitutionGrid(RenderTreeBuilder grid)
    {
        grid.OpenComponent<TelerikGrid<ApplicantTransferInstitutionModel>>(139);
        grid.AddComponentParameter(140, "Data", _applicantInstitutions);
        grid.AddComponentParameter(141, "Pageable", true);
        grid.AddComponentParameter(142, "Sortable", true);
        grid.AddComponentParameter(143, "Resizable", true);
        grid.AddComponentParameter(144, "Reorderable", true);
        grid.AddComponentParameter(145, "FilterMode", GridFilterMode.FilterMenu);
        grid.AddAttribute(146, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(147);
            export.AddComponentParameter(148, "FileName", "applicant-institutions-export");
            export.AddComponentParameter(149, "AllPages", true);
            export.CloseComponent();
        }));
        // Only this grid sets a no-data message. The high-school grid uses the grid's default
        // empty display.
        grid.AddAttribute(150, "NoDataTemplate", (RenderFragment)(noData =>
        {
            noData.AddContent(151, _loc["NO_STUDENT_INSTITUTIONS_INFORMATION"].Value);
        }));
        grid.AddAttribute(152, "GridToolBarTemplate", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<TelerikButton>(153);
            toolbar.AddComponentParameter(154, "ButtonType", ButtonType.Button);
            toolbar.AddComponentParameter(155, "Icon", FontIcon.Plus);
            // HandleAddNewClick saves the whole applicant form before it navigates, so a failed
            // save keeps the user on this page.
            toolbar.AddComponentParameter(156, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewClick));
            toolbar.AddAttribute(157, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(158, _loc["ADD_NEW"].Value);
            }));
            toolbar.CloseComponent();
            toolbar.AddMarkupContent(159, "<span class=\"k-toolbar-spacer\"></span>");
            toolbar.OpenComponent<GridCommandButton>(160);
            toolbar.AddComponentParameter(161, "Command", "ExcelExport");
            toolbar.AddAttribute(162, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(163, "i");
                content.AddAttribute(164, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(165, "style", "color: green;");
                content.AddAttribute(166, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            toolbar.CloseComponent();
        }));
        grid.AddAttribute(167, "GridColumns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridColumn>(168);
            columns.AddComponentParameter(169, "Field", "Name");
            columns.AddComponentParameter(170, "Title", _loc["NAME"].Value);
            columns.AddAttribute(171, "Template", (RenderFragment<object>)(applicantInstitutionContext => cell =>
            {
                var item = applicantInstitutionContext as ApplicantTransferInstitutionModel;
                cell.OpenElement(172, "button");
                cell.AddAttribute(173, "style", "white-space: nowrap;");
                cell.AddAttribute(174, "class", "btn-link");
                // The whole row is passed, and its Id becomes the editor route segment.
                cell.AddAttribute(175, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item)));
                cell.AddContent(176, item.Name);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(178);
            columns.AddComponentParameter(179, "Field", "Graduated");
            columns.AddComponentParameter(180, "Title", _loc["GRADUATED"].Value);
            columns.AddComponentParameter(181, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(183);
            // No DisplayFormat is set, so GradDate is shown with the default formatting of its
            // type.
            columns.AddComponentParameter(184, "Field", "GradDate");
            columns.AddComponentParameter(185, "Title", _loc["GRAD_DATE"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(187);
            columns.AddComponentParameter(188, "Field", "Gpa");
            columns.AddComponentParameter(189, "Title", _loc["GPA"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(191);
            columns.AddComponentParameter(192, "Width", "50px");
            columns.AddAttribute(193, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is ApplicantTransferInstitutionModel item)
                {
                    cell.OpenElement(194, "span");
                    cell.AddAttribute(195, "style", "cursor: pointer;");
                    // RemoveRange changes only the grid's list, not entity.ApplicantInstitutions.
                    cell.AddAttribute(196, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                    cell.AddMarkupContent(197, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();
        }));
        grid.CloseComponent();
    }

    /// <summary>
    /// Rendered inside the detail form with sequences 227 to 299, in two columns. Items without a
    /// Template (GedAwarded, GPA, Graduated, Notes) get the form's default editor for their
    /// property type.
    /// </summary>
    private void RenderHighSchoolFormItems(RenderTreeBuilder items)
    {
        items.OpenComponent<FormGroup>(227);
        items.AddComponentParameter(228, "LabelText", _loc["DETAILS"].Value);
        items.AddComponentParameter(229, "Columns", 2);
        items.AddComponentParameter(230, "ColumnSpacing", "20px");
        items.AddAttribute(231, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<FormItem>(232);
            group.AddComponentParameter(233, "Field", "HighSchoolId");
            group.AddComponentParameter(234, "LabelText", _loc["HIGH_SCHOOL"].Value);
            group.AddAttribute(235, "Template", (RenderFragment)(template =>
            {
                // Passes the settings route of the high-school list, along with the label text.
                template.OpenComponent<SetupLabel>(236);
                template.AddComponentParameter(237, "For", "highschools");
                template.AddComponentParameter(238, "Route", "/settings/config/0/admissions/highschools");
                template.AddComponentParameter(239, "Name", _loc["HIGH_SCHOOL"].Value);
                template.CloseComponent();
                template.OpenComponent<HighSchoolComboBox>(241);
                template.AddComponentParameter(242, "HighSchools", _highSchools);
                // OnChange and HighSchoolIdChanged both write HighSchoolId. The change handler
                // unboxes the value as int, so a non-int value throws there.
                template.AddComponentParameter(243, "OnChange", EventCallback.Factory.Create<object>(this, HandleHighSchoolChange));
                // The combo box shows at most 10 matches, and only once at least 3 letters are
                // typed.
                template.AddComponentParameter(244, "HighSchoolsToShow", 10);
                template.AddComponentParameter(245, "MinimumLetters", 3);
                // The combo box gets the current id and a change callback, so it works as a
                // two-way binding on _studentHighSchool.HighSchoolId.
                template.AddComponentParameter(246, "HighSchoolId", _studentHighSchool.HighSchoolId);
                template.AddComponentParameter(247, "HighSchoolIdChanged", EventCallback.Factory.Create<int>(this, value => { _studentHighSchool.HighSchoolId = value; }));
                template.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(249);
            group.AddComponentParameter(250, "Field", "GedAwarded");
            group.AddComponentParameter(251, "LabelText", _loc["GED_AWARDED"].Value);
            group.CloseComponent();

            group.OpenComponent<FormItem>(253);
            group.AddComponentParameter(254, "Field", "GPA");
            group.AddComponentParameter(255, "LabelText", _loc["GPA"].Value);
            group.CloseComponent();

            group.OpenComponent<FormItem>(257);
            group.AddComponentParameter(258, "Field", "Graduated");
            group.AddComponentParameter(259, "LabelText", _loc["GRADUATED"].Value);
            group.CloseComponent();

            group.OpenComponent<FormItem>(261);
            group.AddComponentParameter(262, "Field", "GraduationDate");
            group.AddComponentParameter(263, "LabelText", _loc["GRADUATION_DATE"].Value);
            group.AddAttribute(264, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(265, "label");
                template.AddContent(266, _loc["GRADUATION_DATE"].Value);
                template.CloseElement();
                // The DateOnly? type lets a cleared picker store null. The ValueExpression ties
                // the picker to the field for validation.
                template.OpenComponent<TelerikDatePicker<DateOnly?>>(268);
                template.AddComponentParameter(269, "Value", _studentHighSchool.GraduationDate);
                template.AddComponentParameter(270, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => { _studentHighSchool.GraduationDate = value; }));
                template.AddComponentParameter(271, "ValueExpression", (Expression<Func<DateOnly?>>)(() => _studentHighSchool.GraduationDate));
                template.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(273);
            group.AddComponentParameter(274, "Field", "LastDateAttended");
            group.AddComponentParameter(275, "LabelText", _loc["LAST_DATE_ATTENDED"].Value);
            group.AddAttribute(276, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(277, "label");
                template.AddContent(278, _loc["LAST_DATE_ATTENDED"].Value);
                template.CloseElement();
                template.OpenComponent<TelerikDatePicker<DateOnly?>>(280);
                template.AddComponentParameter(281, "Value", _studentHighSchool.LastDateAttended);
                template.AddComponentParameter(282, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => { _studentHighSchool.LastDateAttended = value; }));
                template.AddComponentParameter(283, "ValueExpression", (Expression<Func<DateOnly?>>)(() => _studentHighSchool.LastDateAttended));
                template.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(285);
            group.AddComponentParameter(286, "Field", "DateOfEnrollment");
            group.AddComponentParameter(287, "LabelText", _loc["DATE_OF_ENROLLMENT"].Value);
            group.AddAttribute(288, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(289, "label");
                template.AddContent(290, _loc["DATE_OF_ENROLLMENT"].Value);
                template.CloseElement();
                template.OpenComponent<TelerikDatePicker<DateOnly?>>(292);
                template.AddComponentParameter(293, "Value", _studentHighSchool.DateOfEnrollment);
                template.AddComponentParameter(294, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => { _studentHighSchool.DateOfEnrollment = value; }));
                template.AddComponentParameter(295, "ValueExpression", (Expression<Func<DateOnly?>>)(() => _studentHighSchool.DateOfEnrollment));
                template.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(297);
            group.AddComponentParameter(298, "Field", "Notes");
            group.AddComponentParameter(299, "LabelText", _loc["NOTES"].Value);
            group.CloseComponent();
        }));
        items.CloseComponent();
    }

    /// <summary>
    /// Runs once per component instance. Injected services are already set by then, so the
    /// localized option names can be built before loading.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Setting this before the first load means the following OnParametersSetAsync sees
        // matching ids and does not load a second time.
        _studentId = StudentId;
        // These Ids are what gets stored in EducationLevelId. The radio groups bind to them, so
        // changing them changes the saved meaning.
        educationLevels = new List<SelectOptionModel>()
        {
            new SelectOptionModel(){ Name = _loc["HIGH_SCHOOL"], Id = 1},
            new SelectOptionModel(){ Name = _loc["GED"], Id = 2}
        };
        // Id 1 (NO_COLLEGE) is the threshold for the other-institutions section in
        // RenderEducationFormItems. Keep it the lowest Id if new options are added.
        higherEdOptions = new List<SelectOptionModel>() {
            new SelectOptionModel(){ Name = _loc["NO_COLLEGE"], Id = 1},
            new SelectOptionModel(){ Name = _loc["SOME_COLLEGE"], Id = 2},
            new SelectOptionModel(){ Name = _loc["ASSOCIATE_S_DEGREE"], Id = 3},
            new SelectOptionModel(){ Name = _loc["BACHELOR_S_DEGREE"], Id = 4},
            new SelectOptionModel(){ Name = _loc["MASTER_S_DEGREE"], Id = 5},
            new SelectOptionModel(){ Name = _loc["DOCTORATE_DEGREE"], Id = 6},
            new SelectOptionModel(){ Name = _loc["OTHER_ADVANCED_DEGREE"], Id = 7},
            new SelectOptionModel(){ Name = _loc["DIPLOMA"], Id = 8},
            new SelectOptionModel(){ Name = _loc["CERTIFICATE"], Id = 9},
        };
        // Blazor renders once at this first await, so the form first shows the default empty model
        // until the data arrives.
        await RefreshPage();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Blazor reuses the component when only the route id changes. Reload when the student
        // differs, so the page does not show the previous applicant. The first call is skipped
        // because OnInitializedAsync has already set _studentId and loaded.
        if(StudentId != _studentId)
        {
            _studentId = StudentId;
            await RefreshPage();
        }
    }
    /// <summary>
    /// Four awaits run one after another, and the results replace the shared state. Any exception
    /// from a service call propagates to the lifecycle method that called it.
    /// </summary>
    private async Task RefreshPage()
    {
        // Each service result replaces the list wholesale, which discards any unsaved grid edits.
        entity = await _applicantService.GetAsync(StudentId);
        // The institution and course lists are fetched by StudentId on their own, not taken from
        // the loaded entity.
        _applicantInstitutions = await _applicantService.GetTransferInstitutionsAsync(StudentId);
        _applicantTransferCoursesData = await _applicantService.GetCoursesAsync(StudentId);
        // The applicant must be loaded before the high-school lookup because the list is scoped by
        // entity.InstitutionId, which may change with the student.
        _highSchools = await _highSchoolService.GetHighSchoolListByInstitution(entity.InstitutionId);
    }

    /// <summary>
    /// Used by both Cancel and the read-only Close button. Nothing is saved on the way out.
    /// </summary>
    private void ReturnToList()
    {
        // The two false arguments keep client-side routing and the history entry, so there is no
        // full page reload.
        _navigationManager.NavigateTo($"/students/{StudentId}/summary", false, false);
    }

    /// <summary>
    /// Returns true only on a 200 response. It is called by the form's valid submit and directly by
    /// HandleAddNewClick and HandleNameClick, which run no form validation first and navigate only
    /// when it returns true.
    /// </summary>
    private async Task<bool> SaveItem()
    {
        // Every save first merges the grid rows into the entity collections, so the server gets
        // them in one update. Because SaveItem runs again before each navigation, the Any check
        // stops entries from being appended twice when it matches.
        foreach (var item in _applicantInstitutions)
        {
            // This check compares the list's Id against the row's Id. A row is added only when no
            // existing entry has an Id equal to that Id.
            if (!entity.ApplicantInstitutions.Any(x => x.Id == item.Id))
            {
                // Only Id and TransferInstitutionId are copied from the grid row into the entity's
                // entry.
                entity.ApplicantInstitutions.Add(new ApplicantTransferInstitutionModel()
                {
                    Id = item.Id,
                    TransferInstitutionId = item.TransferInstitutionId,
                });
            }
        }

        foreach (var item in _applicantTransferCoursesData)
        {
            // The courses follow the same pattern, matching Id against Id. These
            // courses are loaded in RefreshPage but are not shown on this page. They are sent back
            // so the update request carries them.
            if (!entity.ApplicantCourses.Any(x => x.Id == item.Id))
            {
                // For courses, Id, TransferCourseId and Accepted are copied.
                entity.ApplicantCourses.Add(new ApplicantTransferCourseModel()
                {
                    Id = item.Id,
                    TransferCourseId = item.TransferCourseId,
                    Accepted = item.Accepted,
                });
            }
        }
        // The whole entity is sent, including StudentHighSchools as last edited in memory and the
        // merged institution and course entries.
        var response = await _applicantService.UpdateEducationInfoAsync(entity);
        // Only 200 counts as success. Any other status shows the raw response body as the error
        // detail, and OnSaved is not raised.
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            notifier.ShowSuccess(_loc["APPLICANT_EDUCATION_SAVED"]);
            await OnSaved.InvokeAsync(StudentId);
            return true;
        }
        else
        {
            // On failure the body is read as text and shown unchanged as the error detail.
            var content = await response.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", content);
            return false;
        }
    }
    /// <summary>
    /// Removes the first grid row whose Id equals the clicked row's Id. When no row matches,
    /// List.Remove gets null, returns false and the list is unchanged.
    /// </summary>
    private void RemoveRange(ApplicantTransferInstitutionModel item)
    {
        var itemToRemove = _applicantInstitutions.FirstOrDefault(w => w.Id == item.Id);
        // Rows are matched by Id. Unsaved rows that share an Id make this remove the first match,
        // not necessarily the clicked row.
        _applicantInstitutions.Remove(itemToRemove);

        // Copying into a new list gives the grid a new Data instance, so it sees a changed
        // parameter and redraws without the removed row.
        var array = _applicantInstitutions.ToArray();

        _applicantInstitutions = array.ToList();
    }

    /// <summary>
    /// The read-only check is needed because the delete span's click still fires inside a disabled
    /// fieldset.
    /// </summary>
    private void RemoveHighSchool(StudentHighSchoolModel item)
    {
        if (isReadonly) return;
        var itemToRemove = entity.StudentHighSchools.FirstOrDefault(w => w.HighSchoolId == item.HighSchoolId);
        // Rows are matched by HighSchoolId, not by reference. If two rows share a school, the
        // first one is removed, even when the delete icon was on the second.
        entity.StudentHighSchools.Remove(itemToRemove);

        // The list is rebuilt as a new instance so the bound grid picks up the removal.
        var array = entity.StudentHighSchools.ToArray();

        entity.StudentHighSchools = array.ToList();
    }

    /// <summary>
    /// Sets up add mode: _isEdit false, a blank model, then the detail view.
    /// </summary>
    private async Task HandleAddNewHighSchoolClick()
    {
        _isEdit = false;
        // A new row starts from a blank model. _isEdit=false makes SaveHighSchool append a copy
        // rather than edit in place.
        _studentHighSchool = new StudentHighSchoolModel();
        _viewHighSchoolDetails = true;
    }

    private void CancelEditHighSchool()
    {
        // Only the view is switched back. Edits to an existing row already went into the list
        // through the shared reference.
        _viewHighSchoolDetails = false;
    }

    /// <summary>
    /// Applies the detail form to the list. In add mode it appends a copy. In edit mode the row was
    /// already changed through the shared reference, so only the list refresh and the reset are
    /// left. Example: picking id 5 when the lookup has id 5 stores the lookup's name, but if 5 is
    /// absent the name stays as it was, which is unset for a new row.
    /// </summary>
    private void SaveHighSchool()
    {
        // A HighSchoolId of 0 means no school was picked, so the name is left as it stands. A
        // nonzero id that is not in _highSchools also leaves the name as it stands.
        if (_studentHighSchool.HighSchoolId != 0)
        {
            _studentHighSchool.HighSchoolName = _highSchools.FirstOrDefault(x => x.Id == _studentHighSchool.HighSchoolId)?.Name ?? _studentHighSchool.HighSchoolName;
        }

        if (!_isEdit)
        {
            // StudentId is taken from entity.Id, not from the route's StudentId.
            entity.StudentHighSchools.Add(new StudentHighSchoolModel()
            {
                DateOfEnrollment = _studentHighSchool.DateOfEnrollment,
                GedAwarded = _studentHighSchool.GedAwarded,
                GPA = _studentHighSchool.GPA,
                Graduated = _studentHighSchool.Graduated,
                GraduationDate = _studentHighSchool.GraduationDate,
                HighSchoolId = _studentHighSchool.HighSchoolId,
                HighSchoolName = _studentHighSchool.HighSchoolName,
                LastDateAttended = _studentHighSchool.LastDateAttended,
                Notes = _studentHighSchool.Notes,
                StudentId = entity.Id
            });
        }

        var array = entity.StudentHighSchools.ToArray();

        // A new list instance lets the grid see the change, whether a row was added or edited in
        // place.
        entity.StudentHighSchools = array.ToList();

        // A fresh model drops the reference to the edited row, so later form changes cannot touch
        // it.
        _studentHighSchool = new StudentHighSchoolModel();

        _viewHighSchoolDetails = false;

    }

    /// <summary>
    /// Puts the form in edit mode on the first row whose HighSchoolId matches. Convert.ToInt32
    /// returns an int argument unchanged.
    /// </summary>
    private void HandleSchoolNameClick(int value)
    {
        _isEdit = true;
        // Edit mode binds the form straight to the row in entity.StudentHighSchools, not to a
        // copy, so changes show in the grid at once. Cancelling does not undo them. If two rows
        // share a HighSchoolId, only the first is ever edited.
        _studentHighSchool = entity.StudentHighSchools.FirstOrDefault(x => x.HighSchoolId == Convert.ToInt32(value));
        _viewHighSchoolDetails = true;
    }
    /// <summary>
    /// Saves before leaving so that unsaved changes to the applicant form are not lost. If the save
    /// fails, its error message stays on screen.
    /// </summary>
    private async Task HandleAddNewClick()
    {
        if (!await SaveItem()) return;
        // An id of 0 in the route opens the institution editor for a new record.
        _navigationManager.NavigateTo($"/students/{StudentId}/education/0", false, false);
    }

    /// <summary>
    /// Like HandleAddNewClick, but it opens the clicked institution instead of a new one.
    /// </summary>
    private async Task HandleNameClick(ApplicantTransferInstitutionModel item)
    {
        if (!await SaveItem()) return;
        // The institution's own Id is the route segment the editor loads.
        _navigationManager.NavigateTo($"/students/{StudentId}/education/{item.Id}", false, false);
    }

    /// <summary>
    /// Called by the combo box's OnChange with the picked value. The EventCallback re-renders this
    /// component after it returns.
    /// </summary>
    private async Task HandleHighSchoolChange(object value)
    {
        _studentHighSchool.HighSchoolId = (int)value;
    }
}
