/*
 * Shows one term's course sections in a grid. The user can switch between all sections and those
 * needing attendance, and clicking a course code opens that section's attendance page. On
 * initialization it loads the term list and picks the starting term from the termid query value,
 * or else from the saved "Term" preference, before fetching sections through
 * RefreshCourseSections. Changing the term saves it as the new preference and refetches, and
 * changing the view refetches with the action-only filter switched on or off. The grid's checked
 * rows are kept in _selectedItems and handed, with ExtractStudentIds, to the student tools header.
 * The markup is written by hand with RenderTreeBuilder and split into fragment methods that
 * BuildRenderTree nests inside one another.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Components;
using WelreVio.Web.Shared.Framework;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models;
using Telerik.Blazor;

namespace WelreVio.Sis.Academics.Components.Attendance;

[Route("/academics/attendance")]
public partial class AttendanceCourseList : ComponentBase
{
    [Inject] private ITermCourseSectionsService _termCourseSectionsService { get; set; } = default!;
    [Inject] private IUserProfileService _userProfileService { get; set; } = default!;
    [Inject] private ITermsService _termService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    /// <summary>
    /// Supplies the named "AcademicsAPI" client, which RefreshCourseSections creates and disposes
    /// on each call instead of keeping one for the page's lifetime.
    /// </summary>
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;

    /// <summary>
    /// Options for the view radio group, filled in OnInitializedAsync with Id 1 for all courses and
    /// Id 2 for action needed.
    /// </summary>
    private SelectOptionModel[] _viewOptions { get; set; } = [];
    /// <summary>
    /// Selected view Id, starting at 1 (all courses). Every refresh path treats 1 as all sections
    /// and any other value as the action-only subset.
    /// </summary>
    private int _selectedViewOption { get; set; } = 1;
    /// <summary>
    /// Filtered, sorted sections bound to the grid's Data. Each refresh replaces it with a new
    /// array, and sections with no registered students never appear in it.
    /// </summary>
    private TermCourseSectionModel[] _courseSectionList = [];
    /// <summary>
    /// Rows the user has checked in the grid. SelectedItemsChanged keeps this in step,
    /// ExtractStudentIds reads it, and it is also passed to the tools header. It starts empty, so
    /// nothing is selected until the user checks a box.
    /// </summary>
    private IEnumerable<TermCourseSectionModel> _selectedItems { get; set; } = Enumerable.Empty<TermCourseSectionModel>();
    /// <summary>
    /// Terms offered in the term picker: those whose TermType is not "A", ordered by start date,
    /// oldest first.
    /// </summary>
    private List<TermListModel> _termList = [];

    /// <summary>
    /// The selected term Id integer value.
    /// </summary>
    [Parameter]
    public int termid { get; set; }

    /// <summary>
    /// Set by the component reference capture in BuildCardBody once the grid has rendered, then
    /// passed to the tools header as GridRef.
    /// </summary>
    private TelerikGrid<TermCourseSectionModel> attendanceGrid { get; set; } = default!;

    /// <summary>
    /// Stores the chosen term Id for course sections filtering.
    /// </summary>
    private int _selectedTermId { get; set; }

    /// <summary>
    /// The current number of rows in the grid.
    /// </summary>
    public int gridTotalRows { get; set; }

    // Event handler for the TermDropDownList's OnChange event
    private async Task HandleTermDropDownChange(object value)
    {
        // A null value from the picker is ignored, which leaves the term, the saved preference and
        // the grid unchanged.
        if (value != null)
        {
            // Assign the term/semester id from the event argument to this._selectedTermId
            _selectedTermId = Convert.ToInt32(value);

            // Set (or update) the user's default Term preference
            await _userProfileService.SetPreferenceAsync("Term", _selectedTermId);

            // Refresh the grid
            await RefreshCourseSections(_selectedViewOption != 1);
        }
    }

    /// <summary>
    /// Runs once when the page is created. The term must be chosen before RefreshCourseSections
    /// runs, because the fetch builds its query string from _selectedTermId; if neither source
    /// yields a term, it fetches with termId=0.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Populate the Course Status Filter dropdown
        _viewOptions = [
            new SelectOptionModel { Name = _loc["ALL_COURSES"], Id = 1 },
            new SelectOptionModel { Name = _loc["ACTION_NEEDED"], Id = 2 }
            ];

        // Populate the Terms Filter dropdown
        _termList = (await _termService.GetListAsync(true, null)).Where(w => w.TermType != "A").OrderBy(o => o.StartDate).ToList();

        // Set the default term to the selected term passed in the query string
        var termIdQuery = HttpUtility.ParseQueryString(_navigationManager.ToAbsoluteUri(_navigationManager.Uri).Query)["termid"];
        // A termid query value takes priority over the saved preference and is not written back to
        // it. A link can therefore open a specific term without changing the user's stored choice;
        // only a change made in the picker does that.
        if (termIdQuery != null)
        {
            // int.Parse throws a FormatException for a non-numeric value such as termid=abc, and
            // the exception ends initialization before the grid is loaded.
            _selectedTermId = int.Parse(termIdQuery);
        }
        else
        {
            // Look to see if "Term" user preference exists
            UserPreferenceItem? userPreference = await _userProfileService.GetPreferenceAsync("Term", "0");

            // If it exists (i.e. the value will be > "0"), get this as the default value (if it exists, result is > "0").
            _selectedTermId = userPreference?.GetIntValue() ?? 0;
        }

        // Load the grid with the default Term and Course Status selections
        await RefreshCourseSections();
    }

    // Event handler for the ViewOption DropDownList's OnChange event
    private async Task HandleViewOptionChange()
    {
        // Only Id 1 means all courses. Id 2, or any other value, fetches the action-needed subset;
        // HandleTermDropDownChange uses the same rule when it refreshes.
        if (_selectedViewOption == 1)
            await RefreshCourseSections(false);
        else
            await RefreshCourseSections(true);
    }

    // Refresh the filtered grid with the data selected in the Filter section of the page
    private async Task RefreshCourseSections(bool actionItemsOnly = false)
    {
        // Create an instance of httpClient. This is used below.
        using var client = _httpClientFactory.CreateClient("AcademicsAPI");

        // Get the courseSectionList for selectedTermId, assign it to grid's dataSource and then pass toggle flag
        var courseSectionList = (await client.GetFromJsonAsync<TermCourseSectionModel[]>($"TermCourseSections?filterByFacultyId=true&termId={_selectedTermId}"))!;

        // "Action needed" keeps sections never recorded (null) or last recorded before today's
        // date. DateTime.Today has no time of day, so a date recorded as today at midnight
        // does not count as overdue.
        if (actionItemsOnly)
        {
            // Get sections where LastDateAttendanceRecorded[Nullable] is null or otherwise < today's date
            _courseSectionList = [.. courseSectionList.Where(w => w.StudentCount > 0 &&
                (w.LastDateAttendanceRecorded == null || w.LastDateAttendanceRecorded < DateTime.Today)).OrderBy(o => o.LastDateAttendanceRecorded).ThenBy(o => o.CourseCode).ThenBy(o => o.SectionCode)];
        }
        else
        {
            // Use all sections for selected term
            _courseSectionList = [.. courseSectionList.Where(w => w.StudentCount > 0).OrderBy(o => o.CourseCode).ThenBy(o => o.SectionCode)];
        }

        // Update the current number of rows
        this.gridTotalRows = _courseSectionList.Count();
    }

    /// <summary>
    /// Opens the recording page for one section, using its Id in the route. It is wired to the
    /// course code button in BuildGridColumns.
    /// </summary>
    private void HandleSectionNameClick(TermCourseSectionModel item)
    {
        // Navigate to the Attendance Recording page by selecting GridRow/CourseName link
        _navigationManager.NavigateTo($"/academics/attendance/{item.Id}");
    }

    /// <summary>
    /// Builds the student Id list that the tools header requests through its GetStudentIds
    /// delegate, using the rows currently checked in the grid.
    /// </summary>
    async Task<List<int>> ExtractStudentIds()
    {
        // Extract the studentIds from selected sections to pass to the AttendanceRecordingList via grid command button
        var studentIds = new List<int>();

        // Rosters are fetched one section at a time, awaiting each call before the next, so the
        // time taken grows with the number of selected sections. With nothing selected, the loop
        // does not run and an empty list is returned.
        foreach (var courseSection in _selectedItems)
        {
            var studentRoster = await _termCourseSectionsService.GetStudentsAsync(courseSection.Id);

            // Ids are appended without removing duplicates, so a student enrolled in two selected
            // sections appears twice. For example, rosters [5, 7] and [7, 9] give [5, 7, 7, 9].
            studentIds.AddRange([.. studentRoster.Select(x => x.StudentId)]);
        }

        return studentIds;
    }

    // Page layout: term filter above a card holding the tools header and the course sections grid
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Lambda handed to the term picker as ValueExpression. Telerik inputs expect it alongside
        // Value and ValueChanged when binding is written out by hand instead of with @bind-Value.
        Expression<Func<int>> selectedTermIdExpression = () => _selectedTermId;

        // Sequence numbers are fixed literals for each call site so Blazor's diffing can match
        // frames between renders. Each nested fragment restarts its own numbering at 0.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenElement(2, "div");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "pb-2");
        builder.OpenElement(5, "span");
        builder.AddContent(6, _loc["SELECT_A_TERM"].Value);
        builder.AddContent(7, ": ");
        builder.CloseElement();

        // Terms filter
        builder.OpenComponent<TelerikMultiColumnComboBox<TermListModel, int>>(8);
        builder.AddComponentParameter(9, "ListWidth", "540px");
        builder.AddComponentParameter(10, "ListHeight", "400px");
        builder.AddComponentParameter(11, "Data", _termList);
        // OnChange runs HandleTermDropDownChange, which saves the preference and reloads sections.
        // ValueChanged, set below, only stores the new Id.
        builder.AddComponentParameter(12, "OnChange", EventCallback.Factory.Create<object>(this, HandleTermDropDownChange));
        builder.AddComponentParameter(13, "Filterable", true);
        builder.AddComponentParameter(14, "TextField", "Name");
        builder.AddComponentParameter(15, "ValueField", "Id");
        // Value reflects _selectedTermId as chosen in OnInitializedAsync, so the picker opens on
        // the query string term or the saved term.
        builder.AddComponentParameter(16, "Value", _selectedTermId);
        builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _selectedTermId = value));
        builder.AddComponentParameter(18, "ValueExpression", selectedTermIdExpression);
        // Column definitions come from BuildTermColumns as a RenderFragment, which the combo box
        // renders inside its drop-down list.
        builder.AddComponentParameter(19, "MultiColumnComboBoxColumns", new RenderFragment(BuildTermColumns));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();

        // The card's content comes from BuildCardContent, which in turn nests the header and body
        // fragments.
        builder.OpenComponent<TelerikCard>(20);
        builder.AddComponentParameter(21, "ChildContent", new RenderFragment(BuildCardContent));
        builder.CloseComponent();
        builder.CloseElement();
    }

    // Columns of the terms filter
    private void BuildTermColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MultiColumnComboBoxColumn>(0);
        builder.AddComponentParameter(1, "Width", "220px");
        builder.AddComponentParameter(2, "Field", "Name");
        builder.AddComponentParameter(3, "Title", _loc["NAME"].Value);
        builder.CloseComponent();

        builder.OpenComponent<MultiColumnComboBoxColumn>(4);
        builder.AddComponentParameter(5, "Width", "120px");
        builder.AddComponentParameter(6, "Field", "Code");
        builder.AddComponentParameter(7, "Title", _loc["CODE"].Value);
        builder.CloseComponent();

        builder.OpenComponent<MultiColumnComboBoxColumn>(8);
        builder.AddComponentParameter(9, "Width", "100px");
        builder.AddComponentParameter(10, "Field", "StartDate");
        builder.AddComponentParameter(11, "Title", _loc["START_DATE"].Value);
        // The template casts the row context to TermListModel and shows only the date part, in the
        // current culture's short format, with the time of day dropped.
        builder.AddComponentParameter(12, "Template", new RenderFragment<object>(termsContext => templateBuilder =>
        {
            var term = (TermListModel)termsContext;
            templateBuilder.OpenElement(0, "span");
            templateBuilder.AddContent(1, term.StartDate.ToShortDateString());
            templateBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MultiColumnComboBoxColumn>(13);
        builder.AddComponentParameter(14, "Width", "100px");
        builder.AddComponentParameter(15, "Field", "EndDate");
        builder.AddComponentParameter(16, "Title", _loc["END_DATE"].Value);
        // Same short-date template as the start column, applied to the term's end date.
        builder.AddComponentParameter(17, "Template", new RenderFragment<object>(termsContext => templateBuilder =>
        {
            var term = (TermListModel)termsContext;
            templateBuilder.OpenElement(0, "span");
            templateBuilder.AddContent(1, term.EndDate.ToShortDateString());
            templateBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    // Card with the student tools header and the course sections grid
    private void BuildCardContent(RenderTreeBuilder builder)
    {
        // Header and body are built by separate fragments so each can read the component's current
        // fields at render time.
        builder.OpenComponent<CardHeader>(0);
        builder.AddComponentParameter(1, "ChildContent", new RenderFragment(BuildCardHeader));
        builder.CloseComponent();

        builder.OpenComponent<CardBody>(2);
        builder.AddComponentParameter(3, "ChildContent", new RenderFragment(BuildCardBody));
        builder.CloseComponent();
    }

    private void BuildCardHeader(RenderTreeBuilder builder)
    {
        // The tools header gets the row count, the selection, the grid reference and a delegate to
        // ExtractStudentIds. Email, text and letter actions are switched off, and
        // AttendanceRecordingList is given as the report name.
        builder.OpenComponent<GridStudentToolsComponent<TermCourseSectionModel>>(0);
        builder.AddComponentParameter(1, "TotalRows", gridTotalRows);
        // Passed as a delegate so the roster lookups run only when the header invokes it, not on
        // every render.
        builder.AddComponentParameter(2, "GetStudentIds", new Func<Task<List<int>>>(ExtractStudentIds));
        builder.AddComponentParameter(3, "SelectedItems", _selectedItems);
        // Blazor fills component references only after a render. On the first render this is still
        // the default value, and later renders pass the captured grid.
        builder.AddComponentParameter(4, "GridRef", attendanceGrid);
        builder.AddComponentParameter(5, "Area", "Academics");
        builder.AddComponentParameter(6, "ReportName", "AttendanceRecordingList");
        builder.AddComponentParameter(7, "ShowEmail", false);
        builder.AddComponentParameter(8, "ShowText", false);
        builder.AddComponentParameter(9, "ShowLetter", false);
        builder.AddComponentParameter(10, "SettingsKey", "attendanceCourseListSettings");
        builder.CloseComponent();
    }

    private void BuildCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Sizes the grid area from the viewport minus fixed rem offsets, so the grid's 100% height
        // and width below fill the rest of the screen.
        builder.AddAttribute(1, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");

        builder.OpenComponent<TelerikGrid<TermCourseSectionModel>>(2);
        // Rebinds to whatever array RefreshCourseSections last assigned. Because each refresh
        // creates a new array, the grid receives a new reference on the next render.
        builder.AddComponentParameter(3, "Data", _courseSectionList);
        builder.AddComponentParameter(4, "Pageable", true);
        // Multiple selection feeds _selectedItems through SelectedItemsChanged, and the header and
        // ExtractStudentIds read from it.
        builder.AddComponentParameter(5, "SelectionMode", GridSelectionMode.Multiple);
        builder.AddComponentParameter(6, "Sortable", true);
        builder.AddComponentParameter(7, "Height", "100%");
        builder.AddComponentParameter(8, "Width", "100%");
        builder.AddComponentParameter(9, "Resizable", true);
        builder.AddComponentParameter(10, "Reorderable", true);
        builder.AddComponentParameter(11, "Navigable", true);
        builder.AddComponentParameter(12, "ShowColumnMenu", true);
        builder.AddComponentParameter(13, "SelectedItems", _selectedItems);
        builder.AddComponentParameter(14, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<TermCourseSectionModel>>(this, items => _selectedItems = items));
        builder.AddComponentParameter(15, "GridExport", new RenderFragment(BuildGridExport));
        builder.AddComponentParameter(16, "GridToolBarTemplate", new RenderFragment(BuildGridToolBar));
        builder.AddComponentParameter(17, "GridColumns", new RenderFragment(BuildGridColumns));
        // Captures the rendered grid into attendanceGrid after each render, for the tools header
        // to use.
        builder.AddComponentReferenceCapture(18, component => attendanceGrid = (TelerikGrid<TermCourseSectionModel>)component);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void BuildGridExport(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridExcelExport>(0);
        builder.AddComponentParameter(1, "FileName", "attendancecourse-export");
        // AllPages exports every row of the grid's data rather than only the visible page.
        builder.AddComponentParameter(2, "AllPages", true);
        builder.CloseComponent();
    }

    private void BuildGridToolBar(RenderTreeBuilder builder)
    {
        // Binding expression for the view radio group, used the same way as the term picker's.
        Expression<Func<int>> selectedViewOptionExpression = () => _selectedViewOption;

        builder.OpenElement(0, "span");
        builder.AddContent(1, _loc["VIEW"].Value);
        builder.CloseElement();

        // Course Status filter
        builder.OpenComponent<TelerikRadioGroup<SelectOptionModel, int>>(2);
        // OnChange calls HandleViewOptionChange, which reads _selectedViewOption as set through
        // the ValueChanged callback below.
        builder.AddComponentParameter(3, "OnChange", EventCallback.Factory.Create<object>(this, HandleViewOptionChange));
        builder.AddComponentParameter(4, "Data", _viewOptions);
        builder.AddComponentParameter(5, "TextField", "Name");
        builder.AddComponentParameter(6, "ValueField", "Id");
        builder.AddComponentParameter(7, "Layout", RadioGroupLayout.Horizontal);
        builder.AddComponentParameter(8, "Value", _selectedViewOption);
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _selectedViewOption = value));
        builder.AddComponentParameter(10, "ValueExpression", selectedViewOptionExpression);
        builder.CloseComponent();

        // The k-toolbar-spacer span takes up the free toolbar space, so the export button and
        // search box sit after it.
        builder.AddMarkupContent(11, "<span class=\"k-toolbar-spacer\"></span>");

        builder.OpenComponent<GridCommandButton>(12);
        // The ExcelExport command uses the file name and all-pages setting supplied by
        // BuildGridExport.
        builder.AddComponentParameter(13, "Command", "ExcelExport");
        builder.AddComponentParameter(14, "ChildContent", new RenderFragment(iconBuilder =>
        {
            iconBuilder.OpenElement(0, "i");
            iconBuilder.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
            iconBuilder.AddAttribute(2, "style", "color: green;");
            iconBuilder.AddAttribute(3, "class", "far fa-file-excel");
            iconBuilder.CloseElement();
        }));
        builder.CloseComponent();

        // The search box works on the rows already bound to the grid and does not call
        // RefreshCourseSections.
        builder.OpenComponent<GridSearchBox>(15);
        builder.CloseComponent();
    }

    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridCheckboxColumn>(0);
        // Rows are selected only through this checkbox, so clicking the course code button
        // navigates without changing the selection.
        builder.AddComponentParameter(1, "CheckBoxOnlySelection", true);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(2);
        builder.AddComponentParameter(3, "Width", "120px");
        // Field names are matched to TermCourseSectionModel properties by string, so renaming a
        // property also requires changing these values.
        builder.AddComponentParameter(4, "Field", "CourseCode");
        builder.AddComponentParameter(5, "Title", _loc["COURSE"].Value);
        builder.AddComponentParameter(6, "FilterMenuType", FilterMenuType.CheckBoxList);
        // The course code renders as a link-styled button whose click calls HandleSectionNameClick
        // for that row.
        builder.AddComponentParameter(7, "Template", new RenderFragment<object>(courseNameContext => templateBuilder =>
        {
            var item = (TermCourseSectionModel)courseNameContext;
            templateBuilder.OpenElement(0, "button");
            templateBuilder.AddAttribute(1, "style", "white-space: nowrap;");
            templateBuilder.AddAttribute(2, "class", "btn-link");
            templateBuilder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSectionNameClick(item)));
            templateBuilder.AddContent(4, item.CourseCode);
            templateBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(8);
        builder.AddComponentParameter(9, "Width", "120px");
        builder.AddComponentParameter(10, "Field", "SectionCode");
        builder.AddComponentParameter(11, "Title", _loc["SECTION"].Value);
        builder.AddComponentParameter(12, "FilterMenuType", FilterMenuType.CheckBoxList);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(13);
        builder.AddComponentParameter(14, "Width", "300px");
        builder.AddComponentParameter(15, "Field", "CourseName");
        builder.AddComponentParameter(16, "Title", _loc["NAME"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(17);
        builder.AddComponentParameter(18, "Width", "120px");
        builder.AddComponentParameter(19, "Field", "CampusName");
        builder.AddComponentParameter(20, "Title", _loc["CAMPUS"].Value);
        builder.AddComponentParameter(21, "FilterMenuType", FilterMenuType.CheckBoxList);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(22);
        builder.AddComponentParameter(23, "Width", "130px");
        builder.AddComponentParameter(24, "Field", "LastDateAttendanceRecorded");
        builder.AddComponentParameter(25, "Title", _loc["LAST_DATE_RECORDED"].Value);
        builder.AddComponentParameter(26, "Template", new RenderFragment<object>(ldaDateContext => templateBuilder =>
        {
            var section = (TermCourseSectionModel)ldaDateContext;
            // Sections never recorded have a null date and show an empty cell. In the
            // action-needed view they sort ahead of dated sections, because OrderBy places null
            // first.
            if (section.LastDateAttendanceRecorded.HasValue)
            {
                templateBuilder.OpenElement(0, "span");
                templateBuilder.AddContent(1, section.LastDateAttendanceRecorded.Value.ToShortDateString());
                templateBuilder.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(27);
        builder.AddComponentParameter(28, "Width", "120px");
        builder.AddComponentParameter(29, "Field", "StartDate");
        builder.AddComponentParameter(30, "Title", _loc["START"].Value);
        builder.AddComponentParameter(31, "Template", new RenderFragment<object>(startDateContext => templateBuilder =>
        {
            var section = (TermCourseSectionModel)startDateContext;
            templateBuilder.OpenElement(0, "span");
            templateBuilder.AddContent(1, section.StartDate.ToShortDateString());
            templateBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(32);
        builder.AddComponentParameter(33, "Width", "120px");
        builder.AddComponentParameter(34, "Field", "EndDate");
        builder.AddComponentParameter(35, "Title", _loc["END"].Value);
        builder.AddComponentParameter(36, "Template", new RenderFragment<object>(endDateContext => templateBuilder =>
        {
            var section = (TermCourseSectionModel)endDateContext;
            templateBuilder.OpenElement(0, "span");
            templateBuilder.AddContent(1, section.EndDate.ToShortDateString());
            templateBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(37);
        builder.AddComponentParameter(38, "Width", "120px");
        builder.AddComponentParameter(39, "Field", "MaximumStudents");
        builder.AddComponentParameter(40, "Title", _loc["MAX_STUDENTS"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(41);
        builder.AddComponentParameter(42, "Width", "120px");
        // Sections with zero students are dropped in RefreshCourseSections, so every row shown
        // here has a count above zero.
        builder.AddComponentParameter(43, "Field", "StudentCount");
        builder.AddComponentParameter(44, "Title", _loc["REG_STUDENTS"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(45);
        builder.AddComponentParameter(46, "Width", "120px");
        builder.AddComponentParameter(47, "Field", "PrimaryFacultyName");
        builder.AddComponentParameter(48, "Title", _loc["FACULTY"].Value);
        builder.AddComponentParameter(49, "FilterMenuType", FilterMenuType.CheckBoxList);
        builder.CloseComponent();
    }
}
