/*
 * A Blazor page at /academics/grades that lists the course sections of one term that have at least
 * one registered student, shown in a Telerik grid with a term picker and a grading tools menu. On
 * start it loads the user's profile, which decides whether sections are filtered by faculty. It
 * then loads the term list and takes the term from the "termid" query value, or else from the
 * saved "Term" preference, before fetching sections through the "AcademicsAPI" HTTP client.
 * Picking a term saves the preference and fetches again, and the refresh button fetches again. The
 * hand-built render tree binds the grid's selection to _selectedItems, which ExtractStudentIds
 * reads when the student tools component calls it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Web;


namespace WelreVio.Sis.Academics.Components.Grades
{
    [Route("/academics/grades")]
    public class GradingCourseList : ComponentBase
    {
        #region "Inject"
        /// <summary>
        /// Used only by ExtractStudentIds, which asks it for the students of each selected section.
        /// </summary>
        [Inject]
        private ITermCourseSectionsService _termCourseSectionsService { get; set; } = default!;

        /// <summary>
        /// Supplies the administrator flag that drives filterByFaculty, and reads and writes the
        /// "Term" preference that remembers the last chosen term.
        /// </summary>
        [Inject]
        private IUserProfileService _userProfileService { get; set; } = default!;

        [Inject]
        private ITermsService _termService { get; set; } = default!;

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
       
        [Inject]
        private NavigationManager _navigationManager { get; set; } = default!;

        /// <summary>
        /// Section lists come from the named "AcademicsAPI" client rather than from an injected
        /// service, so the query string built in RefreshCourseSections is the whole contract with
        /// the endpoint.
        /// </summary>
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; } = default!;

        #endregion

        #region "Properties"
        [Parameter]
        public int termid { get; set; }

        /// <summary>
        /// Supplied by an ancestor component; HandleMenuClick uses it to warn when a tool is chosen
        /// before any term is selected.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = default!;
        /// <summary>
        /// Filled in OnInitializedAsync with two options whose Ids are 1 and 2; the default of 1
        /// below picks the first one, "all courses".
        /// </summary>
        private SelectOptionModel[] _viewOptions { get; set; } = Array.Empty<SelectOptionModel>();
        private int _selectedViewOption { get; set; } = 1;
        /// <summary>
        /// Replaced as a whole on each refresh, and it only ever holds sections with StudentCount
        /// above zero, sorted by CourseName; the grid's Data is bound to this array.
        /// </summary>
        private TermCourseSectionModel[] _courseSectionList = new TermCourseSectionModel[] { };
        /// <summary>
        /// Two-way bound to the grid selection, so it holds whatever rows are checked; it is also
        /// passed to the tools component and walked by ExtractStudentIds.
        /// </summary>
        private IEnumerable<TermCourseSectionModel> _selectedItems { get; set; } = Enumerable.Empty<TermCourseSectionModel>();
        /// <summary>
        /// Zero means no term is chosen: HandleMenuClick refuses to navigate, and a fetch sends
        /// termId=0.
        /// </summary>
        private int _selectedTermId { get; set; }
        private List<TermListModel> _termList = new List<TermListModel>();
        /// <summary>
        /// Set by the reference capture in RenderCardBody only after the grid has rendered, so the
        /// first BuildRenderTree pass hands the tools component the default value and later passes
        /// hand it the live grid.
        /// </summary>
        private TelerikGrid<TermCourseSectionModel> gradesGrid { get; set; } = default!;
        private GridStudentToolsComponent<TermCourseSectionModel> gradesGridSettings { get; set; } = default!;
        /// <summary>
        /// Starts at 15, the first entry of _gridPageSizes, and is updated through the grid's
        /// PageSizeChanged callback so the chosen size survives re-renders.
        /// </summary>
        private int _pageSize { get; set; } = 15;
        /// <summary>
        /// Expression-bodied, so each read builds a fresh list of the four sizes that the pager
        /// offers.
        /// </summary>
        private List<int?> _gridPageSizes => new List<int?> { 15, 30, 50, 100 };

        /// <summary>
        /// Cascaded from an ancestor; when it is true the card header leaves out the grading tools
        /// dropdown. With no cascaded value it stays false and the tools are shown.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }
        /// <summary>
        /// True for anyone who is not a system administrator; RefreshCourseSections sends it as the
        /// filterByFacultyId query value.
        /// </summary>
        private bool filterByFaculty { get; set; } = true;

        /// <summary>
        /// Assigned once, after the first load in OnInitializedAsync, and passed to the tools
        /// component as TotalRows; later refreshes and term changes do not assign it again.
        /// </summary>
        public int gridTotalRows { get; set; }

        /// <summary>
        /// An enum value cast from an integer and passed as the Icon of the tools dropdown button.
        /// </summary>
        private const FontIcon ToolsIcon = (FontIcon)170;

        #endregion

        #region "Methods"

        // ********************************
        //  Term DropDown Change Event
        // ********************************

        private async Task HandleTermDropDownChange(object value)
        {
            // Reset first so that a cleared selection, which arrives as null, leaves the term at 0
            // and skips the fetch; the grid then keeps the previous list.
            _selectedTermId = 0;

            if (value != null)
            {
                _selectedTermId = Convert.ToInt32(value);

                // Saved before fetching so that a later visit without a termid query value starts
                // on this term through GetPreferenceAsync("Term").
                await _userProfileService.SetPreferenceAsync("Term", _selectedTermId);

                await RefreshCourseSections();
            }
        }


        /// <summary>
        /// Order matters here: the profile must load before RefreshCourseSections because it sets
        /// filterByFaculty, and _selectedTermId must be settled before that fetch runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            UserProfileModel userProfile;
            string? querystringTermId;

            userProfile = await _userProfileService.GetProfileAsync();
            // Administrators see every section of the term, while other users get sections
            // filtered by faculty on the server side.
            filterByFaculty = !userProfile.IsSystemAdministrator;

            _viewOptions = new List<SelectOptionModel> {
				 new SelectOptionModel() { Name = @_loc["ALL_COURSES"], Id = 1},
				 new SelectOptionModel() { Name = @_loc["ACTION_NEEDED"], Id = 2},
			 }.ToArray();

            // Terms whose TermType is "A" are dropped, and the rest are sorted by StartDate
            // ascending, so the earliest term is listed first in the combo box.
            _termList = (await _termService.GetListAsync(true, null)).Where(w => w.TermType != "A").OrderBy(o => o.StartDate).ToList();
            //termid is present in querystringin not in items. not processed by router and hence these lines of code
            querystringTermId = HttpUtility.ParseQueryString(_navigationManager.ToAbsoluteUri(_navigationManager.Uri).Query).Get("termid");
            // A query value takes precedence over the stored preference and is not saved as the
            // new preference. int.Parse throws a FormatException for a non-numeric value such as
            // termid=abc.
            if (querystringTermId != null)
            {
                _selectedTermId = int.Parse(querystringTermId);
            }
            else
            {
                // "0" is the fallback when no preference is stored; GetIntValue yields a nullable
                // int, and GetValueOrDefault turns a missing value into 0, meaning no term.
                var preference = await _userProfileService.GetPreferenceAsync("Term", "0");
                _selectedTermId = preference.GetIntValue().GetValueOrDefault();
            }

            await RefreshCourseSections();
            // Counts the filtered list, so sections with no students are not included in the
            // total.
            gridTotalRows = _courseSectionList.Count();
        }

        // *****************************
        //  Refresh Button Click Event
        // *****************************
        private async Task HandleRefreshClick()
        {
            await RefreshCourseSections();
        }

        /// <summary>
        /// Shared by the start-up load, the term change and the refresh button; it overwrites
        /// _courseSectionList and leaves the rendering to the component's normal re-render after
        /// the awaited handler.
        /// </summary>
        private async Task RefreshCourseSections()
        {
            // The client is disposed when the method ends; IHttpClientFactory pools the underlying
            // handlers, so creating a client per call does not open a new connection pool each
            // time.
            using var client = _httpClientFactory.CreateClient("AcademicsAPI");

			// A bool formats as "True" or "False", so a faculty user on term 12 requests
			// "TermCourseSections?filterByFacultyId=True&termId=12".
			var sections = await client.GetFromJsonAsync<TermCourseSectionModel[]>($"TermCourseSections?filterByFacultyId={filterByFaculty}&termId={_selectedTermId}");
            // Sections with no registered students are removed, then the rest are ordered by name.
            // For example, A with 0 students, C with 5 and B with 3 become B, C.
            _courseSectionList = sections.Where(w=>w.StudentCount>0).ToList().OrderBy(o => o.CourseName).ToArray();

        }

        /// <summary>
        /// Opens the grading page of one section using its Id; this is called by the course code
        /// button in the COURSE column.
        /// </summary>
        private void HandleSectionNameClick(TermCourseSectionModel item)
        {
            _navigationManager.NavigateTo($"/academics/grades/{item.Id}");
        }

        /// <summary>
        /// Called through a delegate by the tools component, not by this page. It makes one awaited
        /// service call per selected section, one after another, and concatenates the results
        /// without removing duplicates. A student in two selected sections therefore appears twice,
        /// and an empty selection returns an empty list.
        /// </summary>
        private async Task<List<int>> ExtractStudentIds()
        {
           
            var studentIds = new List<int>();
            foreach (var item in _selectedItems)
            {
                var students = await _termCourseSectionsService.GetStudentsAsync(item.Id);
                studentIds.AddRange(students.Select(x => x.StudentId).ToList());
            }
            return studentIds;
        }

        /// <summary>
        /// The term check comes first, so no tool can open without a term. Each key is compared
        /// with ==, so it must match the literal passed in RenderToolItems exactly. The paths have
        /// no leading slash and are resolved against the app's base URI.
        /// </summary>
        private void HandleMenuClick(string itemText)
        {
            if (_selectedTermId == 0)
            {
                notifier.ShowWarning("SELECT_A_TERM");
                return;
            }
            if (itemText == "UniqueCodes")
            {
                _navigationManager.NavigateTo($"academics/grades/{_selectedTermId}/generatetermcodes");
            }
            if (itemText == "PrintCodes")
            {
                _navigationManager.NavigateTo($"academics/grades/{_selectedTermId}/generatetermcodes/report");
            }
            if (itemText == "GpaCalc")
            {
                _navigationManager.NavigateTo($"academics/grades/{_selectedTermId}/calcgpa");
            }
        }

        #endregion

        #region "Rendering"

        /// <summary>
        /// Sequence numbers are fixed literals that must stay unique and in source order within
        /// each builder method, because Blazor's diff matches frames by them. Each RenderFragment
        /// method below starts again at 0 because it builds its own fragment.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");

            builder.OpenComponent<GridStudentToolsComponent<TermCourseSectionModel>>(2);
            builder.AddComponentParameter(3, "TotalRows", gridTotalRows);
            // Wrapping the method in a Func lets the tools component decide when to gather student
            // IDs, which it does from the current selection at call time.
            builder.AddComponentParameter(4, "GetStudentIds", new Func<Task<List<int>>>(ExtractStudentIds));
            // Passes the selection as it stands at this render; a selection change reaches the
            // tools component through the re-render triggered by SelectedItemsChanged.
            builder.AddComponentParameter(5, "SelectedItems", _selectedItems);
            builder.AddComponentParameter(6, "GridRef", gradesGrid);
            builder.AddComponentParameter(7, "Area", "Academics");
            builder.AddComponentParameter(8, "ReportName", "GradesRecordingList");
            builder.AddComponentParameter(9, "Title", _loc["GRADE_PROCESSING"].Value);
            builder.AddComponentParameter(10, "ShowEmail", false);
            builder.AddComponentParameter(11, "ShowSms", false);
            builder.AddComponentParameter(12, "ShowExport", false);
            builder.AddComponentParameter(13, "SettingsKey", "gradesListSettings");
            builder.CloseComponent();

            // Whitespace markup between the two components; it only affects the emitted HTML text.
            builder.AddMarkupContent(14, "\n\n\n    ");

            builder.OpenComponent<TelerikCard>(15);
            // The card's content is a method group cast to RenderFragment, so RenderCard runs each
            // time the card renders its body.
            builder.AddAttribute(16, "ChildContent", (RenderFragment)RenderCard);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardHeader);
            builder.CloseComponent();

            builder.AddMarkupContent(2, "\n        ");

            builder.OpenComponent<CardBody>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderCardBody);
            builder.CloseComponent();
        }

        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddContent(1, _loc["SELECT_A_TERM"].Value);
            builder.AddContent(2, ": ");
            builder.CloseElement();

            builder.AddMarkupContent(3, "\n\n            ");

            // The combo box's value type is int, matching the Id field of TermListModel and
            // _selectedTermId.
            builder.OpenComponent<TelerikMultiColumnComboBox<TermListModel, int>>(4);
            builder.AddComponentParameter(5, "Width", "540px");
            builder.AddComponentParameter(6, "ListHeight", "400px");
            builder.AddComponentParameter(7, "Data", _termList);
            // OnChange, not ValueChanged, is where the preference is saved and sections are
            // fetched again.
            builder.AddComponentParameter(8, "OnChange", EventCallback.Factory.Create<object>(this, HandleTermDropDownChange));
            builder.AddComponentParameter(9, "Filterable", true);
            builder.AddComponentParameter(10, "TextField", "Name");
            builder.AddComponentParameter(11, "ValueField", "Id");
            builder.AddComponentParameter(12, "Value", _selectedTermId);
            // ValueChanged only updates the field, and together with Value and ValueExpression it
            // forms the two-way binding; changing this field alone does not trigger a fetch.
            builder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => _selectedTermId = value));
            builder.AddComponentParameter(14, "ValueExpression", (Expression<Func<int>>)(() => _selectedTermId));
            builder.AddComponentParameter(15, "MultiColumnComboBoxColumns", (RenderFragment)RenderTermColumns);
            builder.CloseComponent();

            // Read-only contexts get the term picker and grid but no tools menu, so
            // HandleMenuClick cannot be reached from this page.
            if (!isReadonly)
            {
                builder.OpenElement(16, "span");
                builder.AddAttribute(17, "style", "float: right");

                builder.OpenComponent<TelerikDropDownButton>(18);
                builder.AddComponentParameter(19, "Icon", ToolsIcon);
                builder.AddComponentParameter(20, "Title", _loc["TOOLS"].Value);
                builder.AddComponentParameter(21, "DropDownButtonContent", (RenderFragment)(content => content.AddContent(0, _loc["GRADING_TOOLS"].Value)));
                builder.AddComponentParameter(22, "DropDownButtonItems", (RenderFragment)RenderToolItems);
                builder.CloseComponent();

                builder.CloseElement();
            }
        }

        private void RenderTermColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MultiColumnComboBoxColumn>(0);
            builder.AddComponentParameter(1, "Width", "220px");
            builder.AddComponentParameter(2, "Field", "Name");
            builder.AddComponentParameter(3, "Title", _loc["NAME"].Value);
            builder.CloseComponent();

            builder.AddMarkupContent(4, "\n                    ");

            builder.OpenComponent<MultiColumnComboBoxColumn>(5);
            builder.AddComponentParameter(6, "Width", "120px");
            builder.AddComponentParameter(7, "Field", "Code");
            builder.AddComponentParameter(8, "Title", _loc["CODE"].Value);
            builder.CloseComponent();

            builder.AddMarkupContent(9, "\n                    ");

            builder.OpenComponent<MultiColumnComboBoxColumn>(10);
            builder.AddComponentParameter(11, "Width", "100px");
            builder.AddComponentParameter(12, "Field", "StartDate");
            builder.AddComponentParameter(13, "Title", _loc["START_DATE"].Value);
            // The template context arrives as object and is cast with as; ToShortDateString
            // formats with the current culture, so the column follows the user's locale rather
            // than the raw DateTime.
            builder.AddAttribute(14, "Template", (RenderFragment<object>)(termsContext => dateBuilder =>
            {
                var term = termsContext as TermListModel;
                dateBuilder.OpenElement(0, "span");
                dateBuilder.AddContent(1, term.StartDate.ToShortDateString());
                dateBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(15, "\n                    ");

            builder.OpenComponent<MultiColumnComboBoxColumn>(16);
            builder.AddComponentParameter(17, "Width", "100px");
            builder.AddComponentParameter(18, "Field", "EndDate");
            builder.AddComponentParameter(19, "Title", _loc["END_DATE"].Value);
            builder.AddAttribute(20, "Template", (RenderFragment<object>)(termsContext => dateBuilder =>
            {
                var term = termsContext as TermListModel;
                dateBuilder.OpenElement(0, "span");
                dateBuilder.AddContent(1, term.EndDate.ToShortDateString());
                dateBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void RenderToolItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DropDownButtonItem>(0);
            builder.AddComponentParameter(1, "Class", "split-item-format");
            // Each item's lambda passes a fixed key string, which is the only link between the
            // menu item and the branch in HandleMenuClick.
            builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMenuClick("UniqueCodes")));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(0, "span");
                item.AddMarkupContent(1, "<i style=\"color: darkgreen;\" class=\"fas fa-random\"></i> &nbsp;  ");
                item.AddContent(2, _loc["GENERATE_TERM_EXAM_CODES"].Value);
                item.CloseElement();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(4, "\n                    ");

            builder.OpenComponent<DropDownButtonItem>(5);
            builder.AddComponentParameter(6, "Class", "split-item-format");
            builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMenuClick("PrintCodes")));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(0, "span");
                item.AddMarkupContent(1, "<i style=\"color: darkblue;\" class=\"fas fa-print\"></i> &nbsp;  ");
                item.AddContent(2, _loc["PRINT_TERM_EXAM_CODES"].Value);
                item.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Sized from the viewport, so the grid's 100% height and width fill this box and the
            // grid scrolls inside it rather than the page.
            builder.AddAttribute(1, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");

            builder.OpenComponent<TelerikGrid<TermCourseSectionModel>>(2);
            builder.AddComponentParameter(3, "Data", _courseSectionList);
            builder.AddComponentParameter(4, "Pageable", true);
            builder.AddComponentParameter(5, "Sortable", true);
            builder.AddComponentParameter(6, "Resizable", true);
            builder.AddComponentParameter(7, "Reorderable", true);
            builder.AddComponentParameter(8, "Navigable", true);
            // Multiple selection works with the checkbox column to fill _selectedItems through
            // SelectedItemsChanged.
            builder.AddComponentParameter(9, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddComponentParameter(10, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(11, "Height", "100%");
            builder.AddComponentParameter(12, "Width", "100%");
            builder.AddComponentParameter(13, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddComponentParameter(14, "ShowColumnMenu", true);
            // PageSize and PageSizeChanged form a two-way binding with _pageSize, so re-renders do
            // not reset the page size to 15.
            builder.AddComponentParameter(15, "PageSize", _pageSize);
            builder.AddComponentParameter(16, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => _pageSize = value));
            builder.AddComponentParameter(17, "SelectedItems", _selectedItems);
            builder.AddComponentParameter(18, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<TermCourseSectionModel>>(this, (IEnumerable<TermCourseSectionModel> value) => _selectedItems = value));
            builder.AddComponentParameter(19, "GridExport", (RenderFragment)RenderGridExport);
            builder.AddComponentParameter(20, "GridSettings", (RenderFragment)RenderGridSettings);
            builder.AddComponentParameter(21, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
            builder.AddComponentParameter(22, "GridColumns", (RenderFragment)RenderGridColumns);
            // Runs after the grid renders and stores the live instance, which the next
            // BuildRenderTree pass forwards as GridRef.
            builder.AddComponentReferenceCapture(23, grid => gradesGrid = (TelerikGrid<TermCourseSectionModel>)grid);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Static because it reads no instance state. AllPages makes the Excel export include every
        /// row of the bound data rather than only the current page.
        /// </summary>
        private static void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddComponentParameter(1, "FileName", "grading-course-export");
            builder.AddComponentParameter(2, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderGridSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(0);
            builder.AddComponentParameter(1, "InputType", PagerInputType.Input);
            builder.AddComponentParameter(2, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        private void RenderGridToolBar(RenderTreeBuilder builder)
        {
            // The toolbar spacer pushes the export button, search box and refresh button that
            // follow it to the right end of the toolbar.
            builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>\n                       \n                        ");

            builder.OpenComponent<GridCommandButton>(1);
            // The built-in "ExcelExport" command uses the GridExcelExport settings from
            // RenderGridExport, such as the file name.
            builder.AddComponentParameter(2, "Command", "ExcelExport");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "i");
                content.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(2, "style", "color: green;");
                content.AddAttribute(3, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(4, "\n                        ");

            builder.OpenComponent<GridSearchBox>(5);
            builder.CloseComponent();

            builder.AddMarkupContent(6, "\n                        ");

            builder.OpenComponent<GridCommandButton>(7);
            builder.AddComponentParameter(8, "Title", _loc["REFRESH"].Value);
            // The grid passes command args, but the callback factory accepts a parameterless
            // Func<Task>, so HandleRefreshClick ignores them and simply fetches again.
            builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            // With CheckBoxOnlySelection, clicking a row does not select it; only the checkbox
            // does, so clicking the course code button does not change the selection.
            builder.OpenComponent<GridCheckboxColumn>(0);
            builder.AddComponentParameter(1, "Width", "60px");
            builder.AddComponentParameter(2, "CheckBoxOnlySelection", true);
            builder.CloseComponent();

            // AddGridColumn reuses sequence numbers 0 to 5 on every call. Wrapping each call in
            // its own region gives it a separate sequence space, so the ten columns do not collide
            // in the diff.
            builder.OpenRegion(3);
            // The course code is rendered as a link-styled button that opens that section's
            // grading page; the item is captured for each row through the template context.
            AddGridColumn(builder, "180px", "CourseCode", "COURSE", true, courseNameContext => cell =>
            {
                var item = courseNameContext as TermCourseSectionModel;
                cell.OpenElement(0, "button");
                cell.AddAttribute(1, "style", "white-space: nowrap;");
                cell.AddAttribute(2, "class", "btn-link");
                // An EventCallback given as the onclick attribute is invoked by Blazor's event
                // handling, so the component re-renders after the navigation call.
                cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSectionNameClick(item)));
                cell.AddContent(4, item.CourseCode);
                cell.CloseElement();
            });
            builder.CloseRegion();

            builder.OpenRegion(4);
            AddGridColumn(builder, "180px", "SectionCode", "SECTION", true, null);
            builder.CloseRegion();

            builder.OpenRegion(5);
            AddGridColumn(builder, "300px", "CourseName", "NAME", false, null);
            builder.CloseRegion();

            builder.OpenRegion(6);
            AddGridColumn(builder, "120px", "CampusName", "CAMPUS", true, null);
            builder.CloseRegion();

            builder.OpenRegion(7);
            AddGridColumn(builder, "120px", "StartDate", "START", false, startDateContext => cell =>
            {
                var section = startDateContext as TermCourseSectionModel;
                cell.OpenElement(0, "span");
                cell.AddContent(1, section.StartDate.ToShortDateString());
                cell.CloseElement();
            });
            builder.CloseRegion();

            builder.OpenRegion(8);
            AddGridColumn(builder, "120px", "EndDate", "END", false, endDateContext => cell =>
            {
                var section = endDateContext as TermCourseSectionModel;
                cell.OpenElement(0, "span");
                cell.AddContent(1, section.EndDate.ToShortDateString());
                cell.CloseElement();
            });
            builder.CloseRegion();

            builder.OpenRegion(9);
            AddGridColumn(builder, "120px", "StudentCount", "REG_STUDENTS", false, null);
            builder.CloseRegion();

            builder.OpenRegion(10);
            AddGridColumn(builder, "120px", "MaximumStudents", "MAX_STUDENTS", false, null);
            builder.CloseRegion();

            builder.OpenRegion(11);
            AddGridColumn(builder, "180px", "PrimaryFacultyName", "FACULTY", true, null);
            builder.CloseRegion();

            builder.OpenRegion(12);
            AddGridColumn(builder, "100px", "IsPendingReview", "PENDING_REVIEW", true, null);
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds one grid column and localises the title from the given key. The optional filter
        /// type and template keep fixed sequence numbers 4 and 5, so a column renders the same
        /// frame order whether either is present or absent. A null template leaves the grid's
        /// default cell rendering for that field.
        /// </summary>
        private void AddGridColumn(RenderTreeBuilder builder, string width, string field, string titleKey, bool checkBoxFilter, RenderFragment<object>? template)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Width", width);
            builder.AddComponentParameter(2, "Field", field);
            builder.AddComponentParameter(3, "Title", _loc[titleKey].Value);
            if (checkBoxFilter)
            {
                // A checkbox list filter shows the distinct values of the field, which suits
                // columns with few values such as campus, faculty or the pending review flag.
                builder.AddComponentParameter(4, "FilterMenuType", FilterMenuType.CheckBoxList);
            }
            if (template != null)
            {
                builder.AddAttribute(5, "Template", template);
            }
            builder.CloseComponent();
        }

        #endregion

        /// <summary>
        /// Menu node with display text, icon fields and a Key; Items holds child nodes of the same
        /// type, so instances can form a tree.
        /// </summary>
        public class MenuItem
        {
            public string Text { get; set; }
            public string Icon { get; set; }
            public string ImageClass { get; set; }
            public string ImageUrl { get; set; }
            public string Key { get; set; }
            public List<MenuItem> Items { get; set; }
        }
    }
}
