/*
 * Renders a student's course associations page: a grid whose rows are the courses found in the
 * person's course records and whose columns are that person's enrollments. Each cell shows how the
 * course relates to the enrollment. When a new StudentId arrives, the component loads the student,
 * then RefreshData fetches the person's course records from the "AcademicsAPI" client and builds
 * both courseData and enrollmentData, which BuildRenderTree reads. Toggling a cell's switch posts
 * or deletes the association straight away and reports the result through the cascaded notifier.
 * After the first render, a JavaScript call sizes the grid to the layout's width.
 */
using Blazored.LocalStorage;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/grades/course-associations")]
public class StudentCourseAssociations : ComponentBase
{
    [Inject]
    private IStudentsService _studentService { get; set; }

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    [Inject]
    private IJSRuntime _jsRuntime { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [Parameter]
    public int StudentId { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    /// <summary>
    /// Starts as an empty model until OnParametersSetAsync replaces it; RefreshData reads its
    /// PersonId, so the student must be loaded before any refresh.
    /// </summary>
    private StudentDetailModel student { get; set; } = new StudentDetailModel();
    /// <summary>
    /// Grid rows, rebuilt on every RefreshData call; each item carries its own per-enrollment cell
    /// state.
    /// </summary>
    private List<CourseItem> courseData { get; set; } = new();

    /// <summary>
    /// One entry per enrollment column, in start-date order; BuildRenderTree emits one grid column
    /// for each entry.
    /// </summary>
    private List<EnrollmentItem> enrollmentData { get; set; } = new();
    private ParentSize parentSize { get; set; } = new();

    /// <summary>
    /// Placeholder width used until OnAfterRenderAsync replaces it with the measured width of the
    /// layout element.
    /// </summary>
    private string gridWidth { get; set; } = "100px";

    /// <summary>
    /// StudentId whose data is currently shown; it starts at 0, so the first nonzero StudentId
    /// triggers a load.
    /// </summary>
    private int _id { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor can match frames between renders; inside the
    /// enrollment loop the same numbers repeat for each column, which is allowed because each pass
    /// emits the same structure.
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
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(8);
            card.AddAttribute(9, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(10, "div");
                header.AddAttribute(11, "style", "float: right;");
                header.OpenElement(12, "button");
                header.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReportButtonClick));
                header.AddAttribute(14, "class", "btn btn-link");
                header.AddContent(15, _loc["VIEW_UNOFFICIAL_TRANSCRIPT"].Value);
                header.CloseElement();
                header.CloseElement();
                header.OpenElement(16, "span");
                header.AddAttribute(17, "class", "h6");
                header.AddContent(18, _loc["COURSE_ASSOCIATIONS"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();

            card.OpenComponent<CardBody>(19);
            card.AddAttribute(20, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenElement(21, "div");
                // The body height is tied to the viewport, and the width comes from gridWidth, so
                // the grid stays at the placeholder width until the first render has measured the
                // layout.
                body.AddAttribute(22, "style", $"height: calc(100vh - 19rem); width: {gridWidth};");
                body.OpenComponent<TelerikGrid<CourseItem>>(23);
                body.AddAttribute(24, "Height", "100%");
                body.AddAttribute(25, "Width", "100%");
                body.AddAttribute(26, "SelectionMode", GridSelectionMode.Single);
                body.AddAttribute(27, "Resizable", true);
                body.AddAttribute(28, "Reorderable", true);
                body.AddAttribute(29, "ScrollMode", GridScrollMode.Scrollable);
                // Binds to the current courseData reference; RefreshData replaces the list, so
                // this attribute picks up the new one on the next render.
                body.AddAttribute(30, "Data", courseData);
                body.AddAttribute(31, "GridToolBarTemplate", (RenderFragment)(toolbar =>
                {
                    toolbar.AddMarkupContent(32, "<span class=\"k-toolbar-spacer\"></span>");
                    toolbar.OpenComponent<GridSearchBox>(33);
                    toolbar.AddAttribute(34, "DebounceDelay", 200);
                    toolbar.CloseComponent();
                    toolbar.OpenComponent<GridCommandButton>(35);
                    toolbar.AddAttribute(36, "Title", _loc["REFRESH"].Value);
                    toolbar.AddAttribute(37, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                    toolbar.AddAttribute(38, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddMarkupContent(39, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                    }));
                    toolbar.CloseComponent();
                }));
                body.AddAttribute(40, "GridColumns", (RenderFragment)(columns =>
                {
                    // Locked parent column that keeps code, name and credits visible while the
                    // enrollment columns scroll horizontally.
                    columns.OpenComponent<GridColumn>(41);
                    columns.AddAttribute(42, "Title", _loc["COURSES_TAKING_OR_COMPLETE"].Value);
                    columns.AddAttribute(43, "Locked", true);
                    columns.AddAttribute(44, "Columns", (RenderFragment)(courseColumns =>
                    {
                        courseColumns.OpenComponent<GridColumn>(45);
                        courseColumns.AddAttribute(46, "Width", "120px");
                        courseColumns.AddAttribute(47, "Field", nameof(CourseItem.Code));
                        courseColumns.AddAttribute(48, "Title", "Code");
                        courseColumns.AddAttribute(49, "Locked", true);
                        courseColumns.CloseComponent();

                        courseColumns.OpenComponent<GridColumn>(50);
                        courseColumns.AddAttribute(51, "Width", "180px");
                        courseColumns.AddAttribute(52, "Field", nameof(CourseItem.Name));
                        courseColumns.AddAttribute(53, "Title", "Name");
                        courseColumns.AddAttribute(54, "Lockable", true);
                        courseColumns.CloseComponent();

                        courseColumns.OpenComponent<GridColumn>(55);
                        courseColumns.AddAttribute(56, "Width", "100px");
                        courseColumns.AddAttribute(57, "Field", nameof(CourseItem.Credits));
                        courseColumns.AddAttribute(58, "Title", "Credits");
                        courseColumns.CloseComponent();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(59);
                    columns.AddAttribute(60, "Title", _loc["ENROLLMENT_ASSOCIATIONS"].Value);
                    columns.AddAttribute(61, "Columns", (RenderFragment)(enrollmentColumns =>
                    {
                        // One child column per enrollment; the enrollment has no field, so the
                        // cell content comes entirely from Template.
                        foreach (var enr in enrollmentData)
                        {
                            enrollmentColumns.OpenComponent<GridColumn>(62);
                            enrollmentColumns.AddAttribute(63, "HeaderClass", "enrollment-header");
                            enrollmentColumns.AddAttribute(64, "Width", "120px");
                            // The enrollment Id doubles as the column Id, so two columns never
                            // share an Id as long as enrollment Ids differ.
                            enrollmentColumns.AddAttribute(65, "Id", enr.Id.ToString());
                            enrollmentColumns.AddAttribute(66, "Title", _loc["ENROLLMENT"].Value);
                            enrollmentColumns.AddAttribute(67, "HeaderTemplate", (RenderFragment)(headerCell =>
                            {
                                headerCell.OpenElement(68, "span");
                                // Tooltip shows program, status and short start date, separated by
                                // colons; the date part is left empty when StartDate is null.
                                headerCell.AddAttribute(69, "title",
                                    $"{enr.ProgramName} : {enr.StatusName} : {(enr.StartDate.HasValue ? enr.StartDate.Value.ToShortDateString() : "")}");
                                headerCell.AddContent(70, enr.ProgramName);
                                headerCell.CloseElement();
                            }));
                            // The row object arrives untyped and is cast to CourseItem. A missing
                            // dictionary entry falls back to a fresh EnrollmentItem with every
                            // flag false, which leads to the blank cell at the end.
                            enrollmentColumns.AddAttribute(71, "Template", (RenderFragment<object>)(context => cell =>
                            {
                                var item = context as CourseItem;
                                var c = new EnrollmentItem();
                                if (item.EnrollmentItems.ContainsKey(enr.Id))
                                {
                                    c = item.EnrollmentItems[enr.Id];
                                }

                                // Branch order sets the display priority: a course taken under
                                // this enrollment wins over an auto association, which wins over
                                // the switch.
                                if (c.IsTakenThisEnrollment)
                                {
                                    // Only the first letter of the status code picks the text: "C"
                                    // shows the letter grade and "A" shows the term code. With
                                    // several matching records these values are the localized
                                    // "MULTIPLE" text, and StatusCode is the smallest code among
                                    // them.
                                    if (c.StatusCode.IsNotEmpty() && c.StatusCode.StartsWith("C"))
                                    {
                                        cell.OpenElement(72, "span");
                                        cell.AddContent(73, _loc["TAKEN_THIS_ENROLLMENT"].Value);
                                        cell.AddContent(74, " - ");
                                        cell.AddContent(75, c.LetterGrade);
                                        cell.CloseElement();
                                    }
                                    else if (c.StatusCode.IsNotEmpty() && c.StatusCode.StartsWith("A"))
                                    {
                                        cell.OpenElement(76, "span");
                                        cell.AddContent(77, _loc["TAKING_THIS_ENROLLMENT"].Value);
                                        cell.AddContent(78, " - ");
                                        cell.AddContent(79, c.TermCode);
                                        cell.CloseElement();
                                    }
                                    else if (c.StatusCode.IsNotEmpty() && c.StatusCode.StartsWith("I"))
                                    {
                                        cell.OpenElement(80, "span");
                                        // Within the "I" codes, exactly "IW" shows the withdrawn
                                        // text and every other "I" code shows the dropped text.
                                        cell.AddContent(81, _loc[c.StatusCode == "IW" ? "WITHDRAWN" : "DROPPED"].Value);
                                        cell.CloseElement();
                                    }
                                    else
                                    {
                                        cell.AddMarkupContent(82, "<span> &nbsp; </span>");
                                    }
                                }
                                else if (c.IsAutoAssociation)
                                {
                                    cell.OpenElement(83, "span");
                                    cell.AddContent(84, _loc["AUTO_ASSOCIATED"].Value);
                                    cell.CloseElement();
                                    // When the matching record came in through TCSCourseId, its
                                    // code differs from the row's code, so the equivalent course
                                    // code is appended with a tooltip.
                                    if (c.TCSCourseCode != item.Code)
                                    {
                                        cell.OpenElement(85, "span");
                                        cell.AddAttribute(86, "title", _loc["EQUIVALENT"].Value);
                                        cell.AddContent(87, " \u00A0 - ");
                                        cell.AddContent(88, c.TCSCourseCode);
                                        cell.CloseElement();
                                    }
                                }
                                else if (c.CanBeAssociated)
                                {
                                    // CanBeAssociated is only true for entries RefreshData put
                                    // into the dictionary, so the direct indexing below finds the
                                    // key.
                                    cell.OpenComponent<TelerikSwitch<bool>>(89);
                                    // OnChange sends the enrollment Id and the course Id to the
                                    // API, while ValueChanged only updates the local IsAssociated
                                    // flag. The switch therefore shows the new value even if the
                                    // server call later fails.
                                    cell.AddAttribute(90, "OnChange", EventCallback.Factory.Create<object>(this,
                                        (object value) => HandleAssociationChange(enr.Id, item.Id, value)));
                                    cell.AddAttribute(91, "Value", item.EnrollmentItems[enr.Id].IsAssociated);
                                    cell.AddAttribute(92, "ValueChanged", EventCallback.Factory.Create<bool>(this,
                                        (bool newValue) => { item.EnrollmentItems[enr.Id].IsAssociated = newValue; }));
                                    cell.AddAttribute(93, "ValueExpression",
                                        (Expression<Func<bool>>)(() => item.EnrollmentItems[enr.Id].IsAssociated));
                                    cell.CloseComponent();
                                }
                                else
                                {
                                    cell.AddMarkupContent(94, "<span> &nbsp; </span>");
                                }
                            }));
                            enrollmentColumns.CloseComponent();
                        }
                    }));
                    columns.CloseComponent();
                }));
                body.CloseComponent();
                body.CloseElement();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        // Defines the enrollment-header class assigned to each enrollment column's header cell
        // above.
        builder.AddMarkupContent(95, "<style>\n    .enrollment-header {\n        background-color: #333333;\n        color: #fefefe;\n        font-weight: bold;\n    }\n</style>");
    }

    /// <summary>
    /// Reloads only when StudentId differs from the last loaded id, so other parameter updates
    /// don't trigger API calls. The student has to be fetched before RefreshData because
    /// RefreshData reads PersonId.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (StudentId != _id)
        {
            _id = StudentId;
            student = await _studentService.GetAsync(_id);
            await RefreshData();
        }
    }

    /// <summary>
    /// Rebuilds the grid from the server for the student already loaded, without fetching the
    /// student again.
    /// </summary>
    private async Task HandleRefreshClick()
    {
        await RefreshData();
    }

    /// <summary>
    /// Turns the flat list of person course records into a course-by-enrollment matrix. Each cell
    /// entry records whether the course is associated, taken, auto associated or can be associated,
    /// plus the status, grade and term to display.
    /// </summary>
    private async Task RefreshData()
    {
        var personId = student.PersonId;
        var http = _httpClientFactory.CreateClient("AcademicsAPI");

        // One request returns the records for all of the person's enrollments; the rows, columns
        // and cells below are all derived from this single list.
        var personCourses = await http.GetFromJsonAsync<ICollection<PersonCourseModel>>($"People/{personId}/Courses");

        // Both lists are replaced rather than cleared, so course rows from an earlier load keep
        // their old dictionaries and are dropped.
        enrollmentData = new List<EnrollmentItem>();
        courseData = new List<CourseItem>();
        // Only records that have a status code or are associated produce rows. Distinct on the
        // anonymous type compares all four values, so one course appearing in several enrollments
        // gives a single row unless its name or credits differ.
        foreach (var course in personCourses.Where(w => w.StcsStatusCode != null || w.Associated).Select(s => new
        {
            s.CourseName, s.CourseCode, s.CourseId, s.CreditHours
        }).Distinct().OrderBy(o => o.CourseCode).ToList())
        {
            courseData.Add(new CourseItem()
            {
                Code = course.CourseCode,
                Name = course.CourseName,
                Id = course.CourseId,
                Credits = course.CreditHours
            });
        }

        // Each distinct program, start date, status and StudentId combination becomes a column,
        // with StudentId used as the column's enrollment Id. OrderBy on a nullable date puts
        // enrollments without a start date first.
        foreach (var student in personCourses.Select(s => new
                 {
                     s.ProgramName, s.StartDate, s.StatusName, s.StudentId
                 }).Distinct().ToList().OrderBy(o => o.StartDate))
        {
            enrollmentData.Add(new EnrollmentItem()
            {
                ProgramName = student.ProgramName,
                StatusName = student.StatusName,
                StartDate = student.StartDate,
                Id = student.StudentId,
                IsAssociated = false
            });
        }

        foreach (var course in courseData)
        {
            foreach (var enr in enrollmentData)
            {
                // A fresh entry per cell copies the column's header data, so cell flags never leak
                // into enrollmentData or into other rows.
                var enrollmentItem = new EnrollmentItem
                {
                    Id = enr.Id,
                    ProgramName = enr.ProgramName,
                    StatusName = enr.StatusName,
                    StartDate = enr.StartDate,
                    IsAssociated = false
                };

                // A record matches a cell when either its own course or its TCS course is this
                // row's course and it belongs to this enrollment. The query is deferred, so each
                // Count, First, Any and Min below runs it again over personCourses.
                var isAssociated = personCourses.Where(f =>
                    (f.CourseId == course.Id || f.TCSCourseId == course.Id) && f.StudentId == enr.Id);

                if (isAssociated.Count() == 0) //not taking this course for this student in this enrollment
                {
                    // With no match, the switch is offered only if the same course has a record
                    // whose status starts with 'C' and whose start date is earlier than this
                    // enrollment's. Null dates count as DateTime.MinValue, so an enrollment with
                    // no start date never qualifies.
                    enrollmentItem.CanBeAssociated = personCourses.Any(w => w.CourseId == course.Id &&
                                                                            w.StartDate.GetValueOrDefault() < enrollmentItem.StartDate.GetValueOrDefault() &&
                                                                            w.StcsStatusCode.IsNotEmpty() &&
                                                                            w.StcsStatusCode.StartsWith('C'));
                }
                else if (isAssociated.Count() == 1)
                {
                    var singleMatch = isAssociated.First();
                    enrollmentItem.IsAssociated = true;
                    // AssociatedToStudentId is nullable, so a null value fails the comparison with
                    // 0 and the record does not count as taken in this enrollment.
                    enrollmentItem.IsTakenThisEnrollment =
                        singleMatch.AssociatedToStudentId == 0 && !singleMatch.Associated;
                    // Origin type 3 is excluded, so those associated records still get the switch
                    // instead of the auto-associated text.
                    enrollmentItem.IsAutoAssociation =
                        singleMatch.Associated && singleMatch.StudentCourseOriginTypeId != 3;
                    enrollmentItem.LetterGrade = singleMatch.LetterGrade;
                    enrollmentItem.StatusCode = singleMatch.StcsStatusCode;
                    enrollmentItem.TermCode = singleMatch.TermCode;
                    // Any single match makes the switch available, but the rendering branches for
                    // taken and auto association run first.
                    enrollmentItem.CanBeAssociated = true;
                    enrollmentItem.TCSCourseId = singleMatch.TCSCourseId;
                    enrollmentItem.TCSCourseCode = singleMatch.TCSCourseCode;
                }
                else
                {
                    enrollmentItem.IsAssociated = true;
                    // With several matches, each flag is true if any one record sets it. Grade and
                    // term become the localized "MULTIPLE" text.
                    enrollmentItem.IsTakenThisEnrollment =
                        isAssociated.Any(w => w.AssociatedToStudentId == 0 && !w.Associated);
                    enrollmentItem.IsAutoAssociation =
                        isAssociated.Any(w => w.Associated && w.StudentCourseOriginTypeId != 3);
                    enrollmentItem.LetterGrade = _loc["MULTIPLE"];
                    // The smallest status code by default string comparison decides the cell text.
                    // For example, codes "C" and "A" give "A", so the cell shows the taking text
                    // with the "MULTIPLE" term.
                    enrollmentItem.StatusCode = isAssociated.Min(m => m.StcsStatusCode);
                    enrollmentItem.TermCode = _loc["MULTIPLE"];
                    enrollmentItem.CanBeAssociated = true;
                }

                // Dictionary.Add throws on a repeated key, so every enrollment Id in
                // enrollmentData must be distinct.
                course.EnrollmentItems.Add(enr.Id, enrollmentItem);
            }
        }

        // Copying into a new list gives the grid a new Data reference after the in-place filling
        // of the cell dictionaries.
        courseData = courseData.ToArray().ToList();
        StateHasChanged();
    }

    /// <summary>
    /// Runs the JavaScript function "getElementSize" on the "student-layout-div" element once,
    /// after the element exists. The extra StateHasChanged is needed because OnAfterRenderAsync
    /// does not render again on its own.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            parentSize = await _jsRuntime.InvokeAsync<ParentSize>("getElementSize", "student-layout-div");
            gridWidth = $"{parentSize.Width}px";
            StateHasChanged();
        }
    }

    /// <summary>
    /// The studentId argument is the enrollment Id taken from the column. Associating posts a body
    /// flagged Associated = true; dissociating deletes by enrollment and course. The cast throws if
    /// the switch passes anything other than a bool.
    /// </summary>
    private async Task HandleAssociationChange(int studentId, int courseId, object value)
    {
        var isAssociating = (bool)value;
        HttpResponseMessage? hrm;
        var http = _httpClientFactory.CreateClient("AcademicsAPI");
        if (isAssociating)
        {
            hrm = await http.PostAsJsonAsync($"Students/{studentId}/courses",
                new { StudentId = studentId, CourseId = courseId, Associated = true });
        }
        else
        {
            hrm = await http.DeleteAsync($"Students/{studentId}/courses/{courseId}");
        }

        if (hrm.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["COURSE_ASSOCIATION_UPDATED"]);
        }
        else
        {
            // On failure the raw response body is shown as the error detail next to the localized
            // message.
            var badResponse = await hrm.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["UPDATE_FAILED"], badResponse);
        }
    }

    private void HandleReportButtonClick()
    {
        // The return=association query value is passed along to the transcript page.
        _navigationManager.NavigateTo($"students/{_id}/unofficialtranscript?return=association");
    }

    /// <summary>
    /// Shape of each record returned by People/{personId}/Courses; GetFromJsonAsync matches JSON
    /// names to these properties without regard to case.
    /// </summary>
    private class PersonCourseModel
    {
        public string ProgramName { get; set; }
        public string StatusName { get; set; }
        public DateTime? StartDate { get; set; }
        public int StudentCourseId { get; set; }
        public int StudentId { get; set; }
        public int CourseId { get; set; }
        public int? TCSCourseId { get; set; }
        public bool Associated { get; set; }
        public int? AssociatedToStudentId { get; set; }
        public string CourseCode { get; set; }
        public string TCSCourseCode { get; set; }
        public string CourseName { get; set; }
        public decimal CreditHours { get; set; }
        public decimal ClockHours { get; set; }
        public int StudentCourseOriginTypeId { get; set; }
        public string StcsStatusCode { get; set; }
        public string SectionCode { get; set; }
        public string LetterGrade { get; set; }
        public string TermCode { get; set; }
    }

    /// <summary>
    /// Grid row; EnrollmentItems maps an enrollment Id to that cell's state and is filled once per
    /// enrollment column by RefreshData.
    /// </summary>
    private class CourseItem
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Credits { get; set; }

        public Dictionary<int, EnrollmentItem> EnrollmentItems { get; set; } = new();
    }

    /// <summary>
    /// Serves both as a column header entry in enrollmentData and as per-cell state inside
    /// CourseItem.EnrollmentItems; the cell flags are only set on the copies.
    /// </summary>
    private class EnrollmentItem
    {
        public int Id { get; set; }
        public string ProgramName { get; set; }
        public string StatusName { get; set; }
        public DateTime? StartDate { get; set; }
        public bool IsAssociated { get; set; }
        public bool CanBeAssociated { get; set; }
        public string LetterGrade { get; set; }
        public string StatusCode { get; set; }
        public string TermCode { get; set; }
        public bool IsTakenThisEnrollment { get; set; }
        public bool IsAutoAssociation { get; set; }
        public int? TCSCourseId { get; set; }
        public string TCSCourseCode { get; set; }

    }

    /// <summary>
    /// Result of the "getElementSize" JavaScript call; only Width is used, to set the grid width.
    /// </summary>
    private class ParentSize
    {
        public int Height { get; set; }
        public int Width { get; set; }
    }
}
