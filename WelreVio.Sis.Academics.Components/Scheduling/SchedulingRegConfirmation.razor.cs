/*
 * Shows one term course section, chosen by the integer id in its route, with its pending and
 * registered students in two grids, and lets staff switch to a manual email form addressed to
 * either list. On initialization and whenever a grid's refresh button is pressed, RefreshHandler
 * loads both student lists and the section details from the AcademicsAPI client and sets the flags
 * that enable each email button. The markup is built by hand in BuildRenderTree and its helpers,
 * and ViewEmailPage decides whether the course section card or the email card is drawn. Pressing
 * an email button copies that list's student ids into studentIds and sets ViewEmailPage, and the
 * email component clears it again through a two-way binding.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Web.Shared.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Scheduling
{
    /// <summary>
    /// Non-numeric segments do not match this route, so id always holds a parsed integer.
    /// </summary>
    [Route("/academics/scheduling/{id:int}/confirm")]
    public class SchedulingRegConfirmation : ComponentBase
    {
        /// <summary>
        /// Section id from the route, used in every API path and in the header link.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        [Inject] private NavigationManager _navigationManager { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        /// <summary>
        /// Supplied by an ancestor component; when true the grids leave out the email button but
        /// keep export, search and refresh.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; } = false;
        /// <summary>
        /// Rows per grid page, applied only once _pageable is true.
        /// </summary>
        private int _pageSize { get; set; } = 15;
        /// <summary>
        /// Stays false until RefreshHandler has loaded the lists, so any render before the data
        /// arrives shows grids without a pager.
        /// </summary>
        private bool _pageable { get; set; } = false;
        /// <summary>
        /// Starts as an empty model so the header and title can render before the API call returns.
        /// </summary>
        private TermCourseSectionModel _courseSection { get; set; } = new TermCourseSectionModel();
        /// <summary>
        /// Registered students, sorted by full name on each refresh; _pendingData below holds
        /// students awaiting confirmation, sorted the same way.
        /// </summary>
        private StudentRosterModel[] _rosterData = new StudentRosterModel[] { };
        private StudentRosterModel[] _pendingData = new StudentRosterModel[] { };
        private string courseLink { get; set; }

        /// <summary>
        /// Area and EmailOrigin are passed unchanged to SendEmailManually as its parameters of the
        /// same names.
        /// </summary>
        private string Area { get; set; } = "Academics";
        private string EmailOrigin { get; set; } = "ClassRoster";
        /// <summary>
        /// Selects which card BuildRenderTree draws: false for the course section, true for the
        /// email form.
        /// </summary>
        private bool ViewEmailPage { get; set; } = false;
        /// <summary>
        /// Enable flags for the two email buttons, set by RefreshHandler from the list counts.
        /// </summary>
        private bool _sendRosterEnabled { get; set; } = false;
        private bool _sendPendingEnabled { get; set; } = false;
        /// <summary>
        /// Ids handed to the email form; rebuilt by each send handler and cleared on refresh.
        /// </summary>
        private List<int> studentIds { get; set; } = new List<int>();


        /// <summary>
        /// Blazor renders once when the first awaited call inside RefreshHandler is still pending,
        /// which is why every field above has a renderable default.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            courseLink = $"academics/scheduling/{id}";
            await RefreshHandler();
        }

        public async Task RefreshHandler()
        {
            // The paths below are relative, so they resolve against this named client's base
            // address.
            var client = _httpClientFactory.CreateClient("AcademicsAPI");

            // The three requests run one after another; if one throws, the fields it and later
            // calls would set keep their previous values.
            var students = await client.GetFromJsonAsync<StudentRosterModel[]>($"TermCourseSections/{id}/Students");
            // Sorting gives the grid a fixed starting order before any user sort, e.g. Young,
            // Adams, Lee becomes Adams, Lee, Young.
            _rosterData = students.OrderBy(o => o.FullName).ToArray();

            // The students variable is reused here; the roster was already copied out by ToArray.
            students = await client.GetFromJsonAsync<StudentRosterModel[]>($"TermCourseSections/{id}/PendingStudents");
            _pendingData = students.OrderBy(o => o.FullName).ToArray();

            _courseSection = await client.GetFromJsonAsync<TermCourseSectionModel>($"TermCourseSections/{id}");
            // Paging is switched on only now that the lists are loaded.
            _pageable = true;

            // Drops any ids collected before the refresh.
            studentIds = new List<int>();

            // Show roster button enabled if at least one student is registered. 
            if (_rosterData.Count() > 0)
            {
                _sendRosterEnabled = true;
            }

            // Show pending confirmation button enabled if at least one student is pending registration confirmation. 
            if (_pendingData.Count() > 0)
            {
                _sendPendingEnabled = true;
            }
        }


        /// <summary>
        /// Collects each registered student's id for the email form and switches to the email card;
        /// when the roster flag is false nothing is added and the view does not change.
        /// </summary>
        private void SendRosterEmailHandler()
        {
            // A fresh list replaces the previous one, so ids from an earlier pending-list send are
            // not carried over.
            studentIds = new List<int>();

            if (_sendRosterEnabled)
            {
                foreach (StudentRosterModel student in _rosterData)
                {
                    studentIds.Add(student.StudentId);
                }

                // Changing this inside an event callback re-renders the component, and
                // BuildRenderTree then draws the email card.
                ViewEmailPage = true;
            }
        }

        /// <summary>
        /// Same steps as SendRosterEmailHandler, but over the pending list and its flag.
        /// </summary>
        private void SendPendingConfirmationEmailHandler()
        {
            // Initialize to prevent blank previously entered data. 
            studentIds = new List<int>();

            // Display and populate student ids of all pending students.
            if (_sendPendingEnabled)
            {
                foreach (StudentRosterModel student in _pendingData)
                {
                    studentIds.Add(student.StudentId);
                }

                ViewEmailPage = true;
            }
        }

        /// <summary>
        /// Navigates relative to the app base using only studentId, e.g. 42 goes to
        /// students/42/courses.
        /// </summary>
        private void HandleStudentNameClick(int studentId, int courseId, int stcsId)
        {
            _navigationManager.NavigateTo($"students/{studentId}/courses");
        }

        /// <summary>
        /// The two branches use different sequence numbers, so the renderer treats the cards as
        /// different components and replaces one with the other instead of updating it in place.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-0");
            if (!ViewEmailPage)
            {
                builder.OpenComponent<TelerikCard>(2);
                // The method group is cast to RenderFragment so the card can run it when rendering
                // its content.
                builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCourseSectionCard);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<TelerikCard>(4);
                builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderEmailCard);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Header, title and body are added in that order; the sequence numbers here are local to
        /// this fragment.
        /// </summary>
        private void RenderCourseSectionCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardHeader);
            builder.CloseComponent();
            builder.OpenComponent<CardTitle>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardTitle);
            builder.CloseComponent();
            builder.OpenComponent<CardBody>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderCardBody);
            builder.CloseComponent();
        }

        /// <summary>
        /// The header text joins term, course and section, e.g. Fall, Biology and 02 give "Fall :
        /// Biology - 02", and links to the section's scheduling page.
        /// </summary>
        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<NavLink>(0);
            builder.AddComponentParameter(1, "style", "font-size: 14pt; font-weight: bold;");
            builder.AddComponentParameter(2, "class", "nav-link");
            builder.AddComponentParameter(3, "href", courseLink);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(linkBuilder =>
            {
                linkBuilder.AddContent(0, _courseSection.TermName);
                linkBuilder.AddContent(1, " : ");
                linkBuilder.AddContent(2, _courseSection.CourseName);
                linkBuilder.AddContent(3, " - ");
                linkBuilder.AddContent(4, _courseSection.SectionCode);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Three rows, each a right-floated span followed by a plain span: minimum students with
        /// campus, maximum with faculty, registered count with instructional method. The floated
        /// span comes first so it shares the line with the text after it.
        /// </summary>
        private void RenderCardTitle(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4 pl-4");

            builder.OpenElement(2, "div");
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "pr-4");
            builder.AddAttribute(5, "style", "float: right;");
            builder.AddContent(6, _loc["MINIMUM_STUDENTS"].Value);
            builder.AddContent(7, ": ");
            builder.AddContent(8, _courseSection.MinimumStudents);
            builder.CloseElement();
            builder.OpenElement(9, "span");
            builder.AddContent(10, _loc["CAMPUS"].Value);
            builder.AddContent(11, ": ");
            builder.AddContent(12, _courseSection.CampusName);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "class", "pr-4");
            builder.AddAttribute(16, "style", "float: right;");
            builder.AddContent(17, _loc["MAXIMUM_STUDENTS"].Value);
            builder.AddContent(18, ": ");
            builder.AddContent(19, _courseSection.MaximumStudents);
            builder.CloseElement();
            builder.OpenElement(20, "span");
            builder.AddContent(21, _loc["FACULTY"].Value);
            builder.AddContent(22, ": ");
            builder.AddContent(23, _courseSection.PrimaryFacultyName);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.OpenElement(25, "span");
            builder.AddAttribute(26, "class", "pr-4");
            builder.AddAttribute(27, "style", "float: right;");
            builder.AddContent(28, _loc["REGISTERED_STUDENTS"].Value);
            builder.AddContent(29, ": ");
            builder.AddContent(30, _courseSection.StudentCount);
            builder.CloseElement();
            builder.OpenElement(31, "span");
            builder.AddContent(32, _loc["INSTRUCTIONAL_METHOD"].Value);
            builder.AddContent(33, ": ");
            builder.AddContent(34, _courseSection.InstructionalMethodName);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(35, "<div></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Pending students are placed above registered ones, each list in its own collapsible card
        /// with a localized label.
        /// </summary>
        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CollapseCard>(0);
            builder.AddComponentParameter(1, "LabelText", _loc["PENDING_CONFIRMATION"].Value);
            builder.AddAttribute(2, "BodyContent", (RenderFragment)RenderPendingStudents);
            builder.CloseComponent();

            builder.OpenComponent<CollapseCard>(3);
            builder.AddComponentParameter(4, "LabelText", _loc["REGISTERED_STUDENTS"].Value);
            builder.AddAttribute(5, "BodyContent", (RenderFragment)RenderRegisteredStudents);
            builder.CloseComponent();
        }

        /// <summary>
        /// The pending and registered wrappers differ only in which list, send handler and enable
        /// flag they pass to the shared grid builder.
        /// </summary>
        private void RenderPendingStudents(RenderTreeBuilder builder)
        {
            RenderStudentGrid(builder, _pendingData, SendPendingConfirmationEmailHandler, _sendPendingEnabled);
        }

        private void RenderRegisteredStudents(RenderTreeBuilder builder)
        {
            RenderStudentGrid(builder, _rosterData, SendRosterEmailHandler, _sendRosterEnabled);
        }

        /// <summary>
        /// Builds one Telerik grid for whichever list is passed; the handler and flag decide what
        /// the envelope button does and whether it can be clicked. The toolbar lambda captures
        /// these arguments, so each grid keeps its own handler.
        /// </summary>
        private void RenderStudentGrid(RenderTreeBuilder builder, StudentRosterModel[] data, Action sendEmailHandler, bool sendEmailEnabled)
        {
            builder.OpenComponent<TelerikGrid<StudentRosterModel>>(0);
            // After RefreshHandler assigns new arrays, the next render hands the grid the new
            // data.
            builder.AddComponentParameter(1, "Data", data);
            builder.AddComponentParameter(2, "Sortable", true);
            builder.AddComponentParameter(3, "Resizable", true);
            builder.AddComponentParameter(4, "Reorderable", true);
            builder.AddComponentParameter(5, "PageSize", _pageSize);
            builder.AddComponentParameter(6, "Pageable", _pageable);
            builder.AddComponentParameter(7, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(8, "ShowColumnMenu", true);
            builder.AddComponentParameter(9, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(0);
                exportBuilder.AddComponentParameter(1, "FileName", "studentfirst-coursesection-roster-export");
                // Exports every row, not just the current page.
                exportBuilder.AddComponentParameter(2, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(10, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
            {
                toolbarBuilder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
                // Read-only views get no email button at all rather than a disabled one.
                if (!isReadonly)
                {
                    toolbarBuilder.OpenComponent<GridCommandButton>(1);
                    // The Action overload ignores the GridCommandEventArgs; because the callback
                    // targets this component, it re-renders after the handler runs.
                    toolbarBuilder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, sendEmailHandler));
                    toolbarBuilder.AddComponentParameter(3, "Enabled", sendEmailEnabled);
                    toolbarBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(iconBuilder =>
                        iconBuilder.AddMarkupContent(0, "<i class=\"far fa-envelope\"></i>")));
                    toolbarBuilder.CloseComponent();
                }
                toolbarBuilder.OpenComponent<GridCommandButton>(5);
                toolbarBuilder.AddComponentParameter(6, "Command", "ExcelExport");
                toolbarBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(iconBuilder =>
                    iconBuilder.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
                toolbarBuilder.CloseComponent();
                toolbarBuilder.OpenComponent<GridSearchBox>(8);
                // Searching waits 200 ms after the last keystroke before filtering.
                toolbarBuilder.AddComponentParameter(9, "DebounceDelay", 200);
                toolbarBuilder.CloseComponent();
                toolbarBuilder.OpenComponent<GridCommandButton>(10);
                toolbarBuilder.AddComponentParameter(11, "Title", _loc["REFRESH"].Value);
                // RefreshHandler returns a Task, so the re-render also happens after its awaited
                // requests finish.
                toolbarBuilder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshHandler));
                toolbarBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(iconBuilder =>
                    iconBuilder.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
                toolbarBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(11, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(0);
                columnsBuilder.AddComponentParameter(1, "Field", "FullName");
                columnsBuilder.AddComponentParameter(2, "Title", _loc["STUDENTNAME"].Value);
                // Name cells are link-styled buttons; the row arrives as object and is cast back
                // to StudentRosterModel.
                columnsBuilder.AddAttribute(3, "Template", (RenderFragment<object>)(context => nameBuilder =>
                {
                    var item = context as StudentRosterModel;
                    nameBuilder.OpenElement(0, "button");
                    // The lambda captures this row's item, so each button navigates for its own
                    // student.
                    nameBuilder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                        () => HandleStudentNameClick(item.StudentId, item.CourseId, item.StudentTermCourseSectionId)));
                    nameBuilder.AddAttribute(2, "class", "btn btn-link");
                    nameBuilder.AddContent(3, item.FullName);
                    nameBuilder.CloseElement();
                }));
                columnsBuilder.CloseComponent();

                // Each filter column takes one outer sequence number, 4 to 8, between the name
                // column and the date column.
                RenderFilterColumn(columnsBuilder, 4, "StudentIdentifier", "STUDENT_NUMBER", FilterMenuType.Menu);
                // Check-box-list filters let users pick from a column's values, while the student
                // number uses the operator menu.
                RenderFilterColumn(columnsBuilder, 5, "StudentStatusName", "STUDENT_STATUS", FilterMenuType.CheckBoxList);
                RenderFilterColumn(columnsBuilder, 6, "CampusName", "CAMPUS", FilterMenuType.CheckBoxList);
                RenderFilterColumn(columnsBuilder, 7, "ProgramName", "PROGRAMNAME", FilterMenuType.CheckBoxList);
                RenderFilterColumn(columnsBuilder, 8, "StatusName", "CLASS_STATUS", FilterMenuType.CheckBoxList);

                columnsBuilder.OpenComponent<GridColumn>(9);
                // Hidden at first; the column menu enabled above lets users show it.
                columnsBuilder.AddComponentParameter(10, "Visible", (bool?)false);
                columnsBuilder.AddComponentParameter(11, "Field", "LastDateAttended");
                columnsBuilder.AddComponentParameter(12, "Title", _loc["LAST_DATE_ATTENDED"].Value);
                columnsBuilder.AddAttribute(13, "Template", (RenderFragment<object>)(context => dateBuilder =>
                {
                    var student = context as StudentRosterModel;
                    // The cell stays empty when there is no attendance date; otherwise the date
                    // shows in the current culture's short format.
                    if (student.LastDateAttended.HasValue)
                    {
                        dateBuilder.OpenElement(0, "span");
                        dateBuilder.AddContent(1, student.LastDateAttended.Value.ToShortDateString());
                        dateBuilder.CloseElement();
                    }
                }));
                columnsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds one bound column with a localized title and the requested filter menu.
        /// </summary>
        private void RenderFilterColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, FilterMenuType filterMenuType)
        {
            // The region opens a fresh sequence space, so the fixed numbers 0 to 3 inside repeat
            // across calls without clashing.
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "Title", _loc[titleKey].Value);
            builder.AddComponentParameter(3, "FilterMenuType", (FilterMenuType?)filterMenuType);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps SendEmailManually in a card body, passing the selected ids and the origin strings.
        /// </summary>
        private void RenderEmailCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardBody>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenComponent<SendEmailManually>(0);
                // The list instance itself is passed, and each send handler creates a new one
                // before showing this card.
                bodyBuilder.AddComponentParameter(1, "StudentIds", studentIds);
                bodyBuilder.AddComponentParameter(2, "EmailOrigin", EmailOrigin);
                bodyBuilder.AddComponentParameter(3, "Area", Area);
                bodyBuilder.AddComponentParameter(4, "ViewEmailPage", ViewEmailPage);
                // Two-way binding: when the email component reports false, this field is set and
                // the component re-renders, bringing back the course section card.
                bodyBuilder.AddComponentParameter(5, "ViewEmailPageChanged", EventCallback.Factory.Create<bool>(this, value => ViewEmailPage = value));
                bodyBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

    }
}
