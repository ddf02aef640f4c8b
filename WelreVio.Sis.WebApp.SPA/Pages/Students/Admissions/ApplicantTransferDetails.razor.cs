/*
 * Renders and runs an edit form for one transfer course on an applicant's record, reached by
 * student and course ids in the route. OnInitializedAsync loads the applicant to decide whether
 * grades can be picked and which letter grades apply. It then fetches institutions and terms, and
 * either starts a blank model (course id 0) or loads the saved course with its institution's
 * course list. The render methods build the Telerik card and form by hand, each control bound to
 * the shared entity field. Change handlers keep dependent values in step, and SaveItem adds or
 * updates based on the entity's Id, then notifies and navigates up one level.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions;

/// <summary>
/// The courseId segment is 0 for a new transfer course; any other value makes OnInitializedAsync
/// load that course for editing.
/// </summary>
[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/transfers/{courseId:int}")]
public class ApplicantTransferDetails : ComponentBase
{
    [Inject] private IGradeScalesService _gradeScaleService { get; set; }
    [Inject] private ICatalogProgramsService _catalogprogramService { get; set; }
    [Inject] private ITransferInstitutionsService _transferInstitutionService { get; set; }
    /// <summary>
    /// Supplies the named "AdmissionsAPI" client, which OnInitializedAsync uses only to fetch the
    /// term list.
    /// </summary>
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IApplicantsService _applicantService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [Parameter] public int StudentId { get; set; }
    [Parameter] public int courseId { get; set; }
    [Parameter] public EventCallback<int> OnSaved { get; set; }
    /// <summary>
    /// Cascaded from an ancestor; SaveItem calls ShowSuccess or ShowError on it after every save
    /// attempt.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    /// <summary>
    /// Cascaded flag that disables the whole fieldset of inputs and is also handed to the form
    /// buttons component.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }



    /// <summary>
    /// Options for the institution combo; OnInitializedAsync falls back to an empty list if the
    /// service call throws.
    /// </summary>
    private List<TransferInstitutionListModel> _transferInstitutionList { get; set; } = new();
    /// <summary>
    /// Text for the disabled equivalent-course box; set by the course handlers and cleared when the
    /// institution changes.
    /// </summary>
    private string _equivalentTransferCourse { get; set; }
    /// <summary>
    /// Courses of the currently selected institution; replaced whenever a new institution is picked
    /// or a saved course is loaded.
    /// </summary>
    private List<TransferCourseListModel> _transferCoursesList { get; set; } = new();
    private ReferenceItemModel[] _termList { get; set; } = [];
    /// <summary>
    /// Starts false; becomes true when an institution is chosen, or for a saved course only when
    /// its institution has at least one course.
    /// </summary>
    private bool isCourseDdlEnabled;
    /// <summary>
    /// Replaced in OnInitializedAsync by the program's grade scale; the service may return null,
    /// which is why the render code reads LetterGrades with ?.
    /// </summary>
    private GradeScaleEditModel gradeScale { get; set; } = new();
    /// <summary>
    /// Starts true, but OnInitializedAsync first sets it false and restores it only when the
    /// applicant has both a program id and a catalog id.
    /// </summary>
    private bool letterGradeEnabled { get; set; } = true;
    /// <summary>
    /// Model bound to the form; OnInitializedAsync replaces the whole instance, and every binding
    /// lambda reads this field, so they see the new one.
    /// </summary>
    private ApplicantTransferCourseEditModel entity { get; set; } = new();
    private string MyItem { get; set; } = "second";

    /// <summary>
    /// Builds the tree by hand: an inline style block, a padded div, and a card whose header and
    /// body come from the fragment methods below. Sequence numbers stay fixed per call site so
    /// Blazor's diff can match frames between renders; each fragment builder numbers from its own
    /// start.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<style>\n    .mt-32 {\n        margin-top: 32px;\n    }\n</style>\n");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "pb-4");
        builder.OpenComponent<TelerikCard>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(5);
            card.AddAttribute(6, "ChildContent", (RenderFragment)RenderHeader);
            card.CloseComponent();
            card.OpenComponent<CardBody>(7);
            card.AddAttribute(8, "ChildContent", (RenderFragment)RenderForm);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Header with a close icon that calls ReturnToList, the same as the form's cancel button, plus
    /// the localized title.
    /// </summary>
    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "title", "Close");
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
        builder.AddAttribute(3, "style", "float: right; cursor: pointer;");
        builder.AddMarkupContent(4, "<i class=\"fal fa-2x fa-window-close\"></i>");
        builder.CloseElement();
        builder.OpenElement(5, "span");
        builder.AddContent(6, _loc["APPLICANT_TRANSFER_COURSE_DETAILS"].Value);
        builder.CloseElement();
    }

    /// <summary>
    /// The form validates entity and calls SaveItem only on a valid submit; fields and buttons come
    /// from two separate fragments.
    /// </summary>
    private void RenderForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(0);
        builder.AddComponentParameter(1, "Model", entity);
        builder.AddComponentParameter(2, "Columns", 1);
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(4, "FormItems", (RenderFragment)RenderFormItems);
        builder.AddAttribute(5, "FormButtons", (RenderFragment)RenderFormButtons);
        builder.CloseComponent();
    }

    private void RenderFormItems(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "fieldset");
        // A disabled fieldset turns off the native inputs inside it, so one flag makes all the
        // fields read-only.
        builder.AddAttribute(1, "disabled", isReadonly);
        builder.OpenComponent<FormGroup>(2);
        builder.AddComponentParameter(3, "LabelText", _loc["APPLICANT_TRANSFER_COURSE"].Value);
        builder.AddComponentParameter(4, "Columns", 2);
        builder.AddComponentParameter(5, "ColumnSpacing", "20px");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderFormGroupItems);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Fields are emitted in display order. Items with a Template draw their own label and editor.
    /// Items with only Field and LabelText let the form generate an editor from the entity
    /// property's type.
    /// </summary>
    private void RenderFormGroupItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(0);
        builder.AddComponentParameter(1, "Field", "TransferInstitutionId");
        builder.AddAttribute(2, "Template", (RenderFragment)(item =>
        {
            item.OpenComponent<SetupLabel>(3);
            item.AddComponentParameter(4, "For", "TransferInstitutionId");
            // The {instid} placeholder is passed to SetupLabel as written.
            item.AddComponentParameter(5, "Route", "/settings/config/{instid}/admissions/transferinstitutions");
            item.AddComponentParameter(6, "Name", $"{_loc["TRANSFER_INSTITUTIONS"]}:");
            item.CloseComponent();
            item.OpenComponent<TelerikComboBox<TransferInstitutionListModel, int>>(7);
            item.AddComponentParameter(8, "Data", _transferInstitutionList);
            item.AddComponentParameter(9, "Id", "TransferInstitutionId");
            item.AddComponentParameter(10, "Value", entity.TransferInstitutionId);
            item.AddComponentParameter(11, "ValueExpression", (Expression<Func<int>>)(() => entity.TransferInstitutionId));
            // Routed to HandleInstitutionChange rather than assigned directly, so the course list
            // reloads and course-dependent values are reset.
            item.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int>(this, value => HandleInstitutionChange(value)));
            item.AddComponentParameter(13, "TextField", "Name");
            item.AddComponentParameter(14, "ValueField", "Id");
            item.AddComponentParameter(15, "Width", "100%");
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(16);
        builder.AddComponentParameter(17, "Field", "TransferCourseId");
        // Keeps the course picker off until there are courses to choose from.
        builder.AddComponentParameter(18, "Enabled", isCourseDdlEnabled);
        builder.AddAttribute(19, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(20, "label");
            item.AddAttribute(21, "for", "TransferCourseId");
            item.AddAttribute(22, "class", "k-label k-form-label");
            item.AddContent(23, $"{_loc["TRANSFER_COURSE"]}*");
            item.CloseElement();
            item.OpenComponent<TelerikMultiColumnComboBox<TransferCourseListModel, int>>(24);
            item.AddComponentParameter(25, "ListHeight", "400px");
            item.AddComponentParameter(26, "Data", _transferCoursesList);
            // OnChange fires when a choice is committed and fills hours and equivalency text;
            // ValueChanged below only stores the id.
            item.AddComponentParameter(27, "OnChange", EventCallback.Factory.Create<object>(this, HandleTransferCourseChange));
            item.AddComponentParameter(28, "Filterable", true);
            item.AddComponentParameter(29, "TextField", "Name");
            item.AddComponentParameter(30, "ValueField", "Id");
            item.AddComponentParameter(31, "Width", "100%");
            item.AddComponentParameter(32, "Value", entity.TransferCourseId);
            item.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { entity.TransferCourseId = value; }));
            item.AddComponentParameter(34, "ValueExpression", (Expression<Func<int>>)(() => entity.TransferCourseId));
            item.AddAttribute(35, "MultiColumnComboBoxColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<MultiColumnComboBoxColumn>(36);
                columns.AddComponentParameter(37, "Width", "120px");
                columns.AddComponentParameter(38, "Field", "Code");
                columns.AddComponentParameter(39, "Title", _loc["CODE"].Value);
                columns.CloseComponent();
                columns.OpenComponent<MultiColumnComboBoxColumn>(40);
                columns.AddComponentParameter(41, "Field", "Name");
                columns.AddComponentParameter(42, "Title", _loc["NAME"].Value);
                columns.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(43);
        builder.AddComponentParameter(44, "ColSpan", 2);
        builder.AddComponentParameter(45, "Field", "EquivalentCourseName");
        builder.AddAttribute(46, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(47, "label");
            item.AddAttribute(48, "for", "equivalentCourseName");
            item.AddAttribute(49, "class", "k-label k-form-label");
            item.AddContent(50, $"{_loc["EQUIVALENT_COURSE"]}");
            item.CloseElement();
            item.OpenComponent<TelerikTextBox>(51);
            item.AddComponentParameter(52, "Id", "equivalentCourseName");
            // Never edited by the user; its text comes only from the course handlers and
            // OnInitializedAsync.
            item.AddComponentParameter(53, "Enabled", false);
            item.AddComponentParameter(54, "Value", _equivalentTransferCourse);
            item.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _equivalentTransferCourse = value; }));
            item.AddComponentParameter(56, "ValueExpression", (Expression<Func<string>>)(() => _equivalentTransferCourse));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(57);
        builder.AddComponentParameter(58, "Field", "DateStarted");
        builder.AddAttribute(59, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(60, "label");
            item.AddAttribute(61, "for", "DateStarted");
            item.AddAttribute(62, "class", "k-label k-form-label");
            item.AddContent(63, $"{_loc["DATE_STARTED"]}");
            item.CloseElement();
            item.OpenComponent<TelerikDatePicker<DateTime?>>(64);
            item.AddComponentParameter(65, "Id", "DateStarted");
            item.AddComponentParameter(66, "Value", entity.DateStarted);
            item.AddComponentParameter(67, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { entity.DateStarted = value; }));
            item.AddComponentParameter(68, "ValueExpression", (Expression<Func<DateTime?>>)(() => entity.DateStarted));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(69);
        builder.AddComponentParameter(70, "Field", "DateCompleted");
        builder.AddAttribute(71, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(72, "label");
            item.AddAttribute(73, "for", "DateCompleted");
            item.AddAttribute(74, "class", "k-label k-form-label");
            item.AddContent(75, $"{_loc["DATE_COMPLETED"]}");
            item.CloseElement();
            item.OpenComponent<TelerikDatePicker<DateTime?>>(76);
            item.AddComponentParameter(77, "Id", "DateCompleted");
            item.AddComponentParameter(78, "Value", entity.DateCompleted);
            item.AddComponentParameter(79, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { entity.DateCompleted = value; }));
            item.AddComponentParameter(80, "ValueExpression", (Expression<Func<DateTime?>>)(() => entity.DateCompleted));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(81);
        builder.AddComponentParameter(82, "Field", "TransferCreditHours");
        builder.AddComponentParameter(83, "LabelText", _loc["TRANSFER_CREDIT_HOURS"].Value);
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(84);
        builder.AddComponentParameter(85, "Field", "TransferClockHours");
        builder.AddComponentParameter(86, "LabelText", _loc["TRANSFER_CLOCK_HOURS"].Value);
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(87);
        builder.AddComponentParameter(88, "Field", "NumericGrade");
        builder.AddComponentParameter(89, "LabelText", _loc["NUMERIC_GRADE"].Value);
        // Numeric grade follows the same gate as the letter grade combo.
        builder.AddComponentParameter(90, "Enabled", letterGradeEnabled);
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(91);
        builder.AddComponentParameter(92, "Field", "LetterGradeId");
        builder.AddAttribute(93, "Template", (RenderFragment)(item =>
        {
            item.OpenComponent<SetupLabel>(94);
            item.AddComponentParameter(95, "For", "LetterGradeId");
            item.AddComponentParameter(96, "Route", "/settings/config/0/careerservices/grades");
            item.AddComponentParameter(97, "Name", _loc["GRADE"].Value);
            item.CloseComponent();
            item.OpenComponent<TelerikComboBox<LetterGradeEditModel, int?>>(98);
            item.AddComponentParameter(99, "Enabled", letterGradeEnabled);
            // gradeScale may be null after init, so a null data source is passed in that case.
            item.AddComponentParameter(100, "Data", gradeScale?.LetterGrades);
            item.AddComponentParameter(101, "Id", "LetterGradeId");
            item.AddComponentParameter(102, "TextField", "Code");
            item.AddComponentParameter(103, "ValueField", "Id");
            item.AddComponentParameter(104, "Width", "100%");
            item.AddComponentParameter(105, "Value", entity.LetterGradeId);
            item.AddComponentParameter(106, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { entity.LetterGradeId = value; }));
            item.AddComponentParameter(107, "ValueExpression", (Expression<Func<int?>>)(() => entity.LetterGradeId));
            item.CloseComponent();
            // Explains why grading is off, since grades depend on the applicant's program and
            // catalog.
            if (!letterGradeEnabled)
            {
                item.OpenElement(108, "span");
                item.AddContent(109, _loc["CANNOT_ASSIGN_A_GRADE_UNTIL_THE_APPLICATION_PROGRAM_HAS_BEEN_SELECTED"].Value);
                item.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(110);
        builder.AddComponentParameter(111, "Field", "TermId");
        builder.AddAttribute(112, "Template", (RenderFragment)(item =>
        {
            item.OpenComponent<SetupLabel>(113);
            item.AddComponentParameter(114, "For", "TermId");
            item.AddComponentParameter(115, "Route", "/settings/config/{instid}/academics/terms");
            item.AddComponentParameter(116, "Name", $"{_loc["TERM"]}*");
            item.CloseComponent();
            item.OpenComponent<TelerikComboBox<ReferenceItemModel, int?>>(117);
            item.AddComponentParameter(118, "Data", _termList);
            item.AddComponentParameter(119, "Id", "TermId");
            item.AddComponentParameter(120, "TextField", "Name");
            item.AddComponentParameter(121, "ValueField", "Id");
            item.AddComponentParameter(122, "Width", "100%");
            item.AddComponentParameter(123, "Value", entity.TermId);
            item.AddComponentParameter(124, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { entity.TermId = value; }));
            item.AddComponentParameter(125, "ValueExpression", (Expression<Func<int?>>)(() => entity.TermId));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(126);
        builder.AddComponentParameter(127, "Field", "Comments");
        builder.AddComponentParameter(128, "LabelText", _loc["COMMENTS"].Value);
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(129);
        builder.AddComponentParameter(130, "Field", "Accepted");
        builder.AddComponentParameter(131, "LabelText", _loc["ACCEPTED"].Value);
        builder.CloseComponent();
    }

    private void RenderFormButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormButtonsComponent>(0);
        builder.AddComponentParameter(1, "isReadonly", isReadonly);
        builder.AddComponentParameter(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
        builder.CloseComponent();
    }

    /// <summary>
    /// Order matters: the grading gate and scale come first, then institutions and terms, then the
    /// entity. The saved course's institution id is only known once the entity is loaded, so its
    /// course list is fetched last.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var applicant = await _applicantService.GetAsync(StudentId);
        letterGradeEnabled = false;
        if (applicant is not null)
        {
            if (applicant.ProgramId is not null)
            {
                if (applicant.CatalogId is not null)
                {
                    letterGradeEnabled = true;
                    gradeScale = await _catalogprogramService.GetGradeScaleAsync(applicant.ProgramId.Value, applicant.CatalogId.Value);
                    // Keeps only grades flagged for transfer credit; for a scale of A, B, C where
                    // only A and B are flagged, the combo lists A and B.
                    if (gradeScale != null) gradeScale.LetterGrades = gradeScale.LetterGrades.Where(x => x.AppliesToTransferCredits).ToList();
                }
            }

        }

        // Disposed when the method ends, after the term request.
        using var client = _httpClientFactory.CreateClient("AdmissionsAPI");

        try
        {
            // Reads entity.TransferInstitutionId before the entity is replaced below, so the value
            // comes from the initial model.
            _transferInstitutionList = await _transferInstitutionService.GetListAsync(true, entity.TransferInstitutionId);
        }
        catch(Exception)
        {
            _transferInstitutionList = new List<TransferInstitutionListModel>();
        }
        _termList = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Terms");

        if (courseId == 0)
        {
            // A new model carries only the student id, which links the added course to this
            // applicant when saved.
            entity = new ApplicantTransferCourseEditModel { StudentId = StudentId };
        }
        else
        {
            entity = await _applicantService.GetCourseAsync(StudentId, courseId);

            // The saved course's institution determines which courses the picker offers.
            _transferCoursesList = (await _transferInstitutionService.GetCoursesAsync(entity.TransferInstitutionId)).ToList();
            isCourseDdlEnabled = _transferCoursesList.Count() > 0;
            var courseItem = _transferCoursesList.FirstOrDefault(x => x.Id == entity.TransferCourseId);
            // With an equivalent course the text reads "(code) - name", for example code X and
            // name Y give "(X) - Y"; otherwise it is the localized no-equivalency message. If the
            // saved course id is not in the list, the text stays unset.
            if (courseItem is not null) _equivalentTransferCourse = courseItem.CourseId is not null ? $"({courseItem.EquivalentCourseCode}) - {courseItem.EquivalentCourseName}" : $"{_loc["THIS_COURSE_HAS_NO_EQUIVALENCY"]}";
        }
    }

    /// <summary>
    /// Takes the new institution id boxed as object. It resets the course, both hour totals and the
    /// equivalency text so nothing from the previous institution stays, then loads that
    /// institution's courses. Being async void, it is not awaited by the event callback, so the
    /// framework's automatic re-render happens at the first await; StateHasChanged is needed to
    /// show the loaded list.
    /// </summary>
    private async void HandleInstitutionChange(object item)
    {
        // Unboxes the id passed from the combo's int ValueChanged.
        var transferInstitutionId = Convert.ToInt32(item);

        entity.TransferInstitutionId = transferInstitutionId;
        entity.TransferCourseId = 0;
        entity.TransferClockHours = 0;
        entity.TransferCreditHours = 0;
        _equivalentTransferCourse = string.Empty;

        if(item != null)
        {
            _transferCoursesList = (await _transferInstitutionService.GetCoursesAsync(transferInstitutionId)).ToList();
            isCourseDdlEnabled = true;
        }
        else
        {
            isCourseDdlEnabled = false;
        }
        StateHasChanged();
    }

    /// <summary>
    /// Leaves without saving, so unsaved edits to the entity are dropped.
    /// </summary>
    private void ReturnToList()
    {
        _navigationManager.NavigateUpOneLevel();

    }

    /// <summary>
    /// Chooses add or update from the entity's Id. On success it notifies, raises OnSaved with the
    /// student id and navigates up. On failure it stays on the form and shows the response body as
    /// the error detail.
    /// </summary>
    private async Task SaveItem()
    {
        var response = new HttpResponseMessage();


        // A positive Id means the course already exists on the server.
        if (entity.Id > 0)
        {
            // Update addresses the course by the route's courseId, not by entity.Id.
            response = await _applicantService.UpdateCourseAsync(StudentId, courseId, entity);
        }
        else 
        {
            response = await _applicantService.AddCourseAsync(StudentId, entity);
        }

        // Only 200 and 201 count as success; any other status is treated as a failure.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            notifier.ShowSuccess($"{_loc["TRANSFER_COURSE_SAVED"]}");
            // Awaited before navigating, so the parent can refresh while this component is still
            // active.
            await OnSaved.InvokeAsync(StudentId);
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            var error = await response.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", error);
        }
    }

    /// <summary>
    /// Looks up the committed course in the current list and copies its credit and clock hours,
    /// turning null into 0. It then sets the equivalency text. A null value leaves the entity
    /// unchanged.
    /// </summary>
    private void HandleTransferCourseChange(object value)
    {
        if (value is not null)
        {
            // This local courseId shadows the route parameter inside this block.
            var courseId = Convert.ToInt32(value);
            var courseItem = _transferCoursesList.FirstOrDefault(x => x.Id == courseId);
            entity.TransferCreditHours = courseItem.CreditHours ?? 0;
            entity.TransferClockHours = courseItem.ClockHours ?? 0;
            if (courseItem.CourseId is not null)
            {
                _equivalentTransferCourse = $"({courseItem.EquivalentCourseCode}) - {courseItem.EquivalentCourseName}";

            }
            else
            {
                _equivalentTransferCourse = $"{_loc["THIS_COURSE_HAS_NO_EQUIVALENCY"]}";
            }
        }
    }
}
