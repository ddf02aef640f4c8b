/*
 * Renders a housing page where the user picks a term and a campus from two combo boxes, then sees
 * a students grid beside a rooms grid for that pair. Loading starts from the user's saved campus
 * and term preferences. Each change of either combo reloads students, rooms and existing
 * assignments through RefreshList, which copies each assignment onto its student row and clears
 * all selections. Clicking a student row scores every room by how many of that student's preferred
 * building and room features it offers. The Select column's buttons then assign the selected
 * student to the selected room, or release the current assignment, and adjust vacancy counts and
 * student rows locally on success.
 */
using System.Linq.Expressions;
using System.Text.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using IPeopleService = WelreVio.Sis.WebApp.Shared.Services.Facilities.IPeopleService;
using ITermsService = WelreVio.Sis.WebApp.Shared.Services.Facilities.ITermsService;

namespace WelreVio.Sis.Facilities.Components.Housing.TermRoomAssignments;

/// <summary>
/// TermRoomAssignmentsList component
/// </summary>
[Route("/facilities/housing/termrooms")]
public class TermRoomAssignmentsList : ComponentBase
{
    /// <summary>
    /// Room type code passed unchanged to the rooms service in RefreshList to limit which rooms are
    /// listed.
    /// </summary>
    private const string HousingRoomType = "H";

    #region Cascading Parameters

    /// <summary>
    /// Gets or sets the notifier.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; } = null!;

    /// <summary>
    /// Gets or sets a value indicating whether is readonly.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    #endregion

    #region Services

#pragma warning disable S1075 // URIs should not be hardcoded
    /// <summary>
    /// Gets or sets the _user profile service.
    /// </summary>
    [Inject] private IUserProfileService _userProfileService { get; set; } = null!;

    /// <summary>
    /// Gets or sets the js runtime.
    /// </summary>
    [Inject] private IJSRuntime jsRuntime { get; set; } = null!;

    /// <summary>
    /// Gets or sets the _person service.
    /// </summary>
    [Inject] private IPeopleService _personService { get; set; } = null!;

    /// <summary>
    /// Gets or sets the _campus service.
    /// </summary>
    [Inject] private ICampusesService _campusService { get; set; } = null!;

    /// <summary>
    /// Gets or sets the _room service.
    /// </summary>
    [Inject] private IRoomsService _roomService { get; set; } = null!;

    /// <summary>
    /// Gets or sets the _student service.
    /// </summary>
    [Inject] private IStudentsService _studentService { get; set; } = null!;

    /// <summary>
    /// Gets or sets the _term service.
    /// </summary>
    [Inject] private ITermsService _termService { get; set; } = null!;

    #endregion

    /// <summary>
    /// Gets or sets the _loc.
    /// </summary>
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    /// <summary>
    /// Terms for the term combo, filtered and ordered once in OnInitializedAsync; RefreshList does
    /// not reload them.
    /// </summary>
    private List<TermListModel> _termList = [];
    /// <summary>
    /// Rooms for the current term and campus. RefreshList replaces this list, and
    /// HandleStudentRowClicked writes Match scores into its items and then swaps in a copy of the
    /// list.
    /// </summary>
    private List<RoomListModel> _roomList = [];
    /// <summary>
    /// Campuses for the campus combo, loaded once at initialization.
    /// </summary>
    private List<CampusListModel> _campusList = [];

    /// <summary>
    /// Gets or sets the selected term
    /// </summary>
    private int? _selectedTermId { get; set; }

    /// <summary>
    /// Gets or sets the selected campus
    /// </summary>
    private int? _selectedCampusId { get; set; }

    /// <summary>
    /// Gets or sets the students.
    /// </summary>
    private List<StudentRoomAssignmentModel> _studentsList { get; set; } = [];
    /// <summary>
    /// Existing assignments for the selected term and campus. Only RefreshList reads them, to fill
    /// the assignment fields on matching student rows.
    /// </summary>
    private List<RoomAssignmentListModel> _roomAssignments { get; set; } = [];

    /// <summary>
    /// Gets or sets the selected students.
    /// </summary>
    private IEnumerable<StudentRoomAssignmentModel> selectedStudents { get; set; } = [];

    /// <summary>
    /// Gets or sets the selected rooms.
    /// </summary>
    private IEnumerable<RoomListModel> selectedRooms { get; set; } = [];

    /// <summary>
    /// Gets or sets the rooms page size.
    /// </summary>
    private int roomsPageSize { get; set; } = 15;

    /// <summary>
    /// Gets or sets a value indicating whether Show Rooms With Vacancy Only.
    /// </summary>
    private bool showRoomsWithVacancyOnly { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether roomsPageable.
    /// </summary>
    private bool roomsPageable { get; set; }

    /// <summary>
    /// Gets or sets the students page size.
    /// </summary>
    private int studentsPageSize { get; set; } = 15;

    /// <summary>
    /// Gets or sets a value indicating whether Show Unassigned Students Only.
    /// </summary>
    private bool showUnassignedStudentsOnly { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether studentsPageable.
    /// </summary>
    private bool studentsPageable { get; set; }

    /// <summary>
    /// Gets or sets the lastStudentClickedId.
    /// </summary>
    private int lastStudentClickedId { get; set; }

    /// <summary>
    /// Gets the grid page sizes.
    /// </summary>
    private List<int?> _gridPageSizes =>
    [ 15, 30, 50, 100, null
    ];

    /// <summary>
    /// Builds the page layout.
    /// </summary>
    /// <param name="builder"></param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals that the Blazor renderer uses to match frames
        // between renders, so each call site keeps its own constant. Numbering restarts in each
        // fragment method because each one builds its own fragment.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");

        builder.OpenElement(2, "div");
        builder.OpenElement(3, "h5");
        builder.AddContent(4, _loc["ROOM_ASSIGNMENTS"].Value);
        builder.CloseElement();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "pb-2");

        // The label's For value pairs it with the combo whose Id is TermId below, and the Route is
        // passed with its placeholder unchanged.
        builder.OpenComponent<SetupLabel>(7);
        builder.AddComponentParameter(8, "For", "TermId");
        builder.AddComponentParameter(9, "Route", "/settings/config/{instid}/academics/terms");
        builder.AddComponentParameter(10, "Name", $"{_loc["TERM"]}:");
        builder.CloseComponent();

        // Value, ValueChanged and ValueExpression bind the combo two ways to _selectedTermId.
        // OnChange separately runs HandleTermDropDownChange to reload the grids once a choice is
        // committed.
        builder.OpenComponent<TelerikComboBox<TermListModel, int?>>(11);
        builder.AddComponentParameter(12, "Data", _termList);
        builder.AddComponentParameter(13, "Id", "TermId");
        builder.AddComponentParameter(14, "Width", "300px");
        builder.AddComponentParameter(15, "TextField", "Name");
        builder.AddComponentParameter(16, "ValueField", "Id");
        builder.AddComponentParameter(17, "OnChange", EventCallback.Factory.Create<object>(this, HandleTermDropDownChange));
        builder.AddComponentParameter(18, "Value", _selectedTermId);
        builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _selectedTermId = value));
        builder.AddComponentParameter(20, "ValueExpression", (Expression<Func<int?>>)(() => _selectedTermId));
        builder.CloseComponent();

        builder.OpenComponent<SetupLabel>(21);
        builder.AddComponentParameter(22, "For", "CampusId");
        builder.AddComponentParameter(23, "Route", "/settings/config/{instid}/institution/campuses");
        builder.AddComponentParameter(24, "Name", $"{_loc["CAMPUS"]}:");
        builder.CloseComponent();

        // The campus combo follows the same pattern as the term combo: it binds _selectedCampusId
        // and reloads through HandleCampusDropDownChange.
        builder.OpenComponent<TelerikComboBox<CampusListModel, int?>>(25);
        builder.AddComponentParameter(26, "Data", _campusList);
        builder.AddComponentParameter(27, "Id", "CampusId");
        builder.AddComponentParameter(28, "Width", "300px");
        builder.AddComponentParameter(29, "TextField", "Name");
        builder.AddComponentParameter(30, "ValueField", "Id");
        builder.AddComponentParameter(31, "OnChange", EventCallback.Factory.Create<object>(this, HandleCampusDropDownChange));
        builder.AddComponentParameter(32, "Value", _selectedCampusId);
        builder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _selectedCampusId = value));
        builder.AddComponentParameter(34, "ValueExpression", (Expression<Func<int?>>)(() => _selectedCampusId));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();

        // RenderSplitterPanes builds the splitter's panes, so both grids sit side by side below
        // the two combos.
        builder.OpenComponent<TelerikSplitter>(35);
        builder.AddAttribute(36, "SplitterPanes", (RenderFragment)RenderSplitterPanes);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// The left pane is fixed at 48% and holds the students card. The right pane is resizable and
    /// holds the rooms card. Each pane's content is a lambda so that RenderCard writes into that
    /// pane's own builder.
    /// </summary>
    private void RenderSplitterPanes(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SplitterPane>(0);
        builder.AddComponentParameter(1, "Size", "48%");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(pane => RenderCard(pane, "STUDENTS", RenderStudentsGrid)));
        builder.CloseComponent();

        builder.OpenComponent<SplitterPane>(3);
        builder.AddComponentParameter(4, "Resizable", true);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(pane => RenderCard(pane, "ROOMS", RenderRoomsGrid)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps a grid fragment in a card. The header text comes from looking up titleKey in the
    /// localizer, so titleKey must be a resource key such as STUDENTS or ROOMS. The body fragment
    /// is rendered as is inside the card body.
    /// </summary>
    private void RenderCard(RenderTreeBuilder builder, string titleKey, RenderFragment body)
    {
        builder.OpenComponent<TelerikCard>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(2);
            card.AddAttribute(3, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(4, "span");
                header.AddAttribute(5, "class", "h5");
                header.AddContent(6, _loc[titleKey].Value);
                header.CloseElement();
            }));
            card.CloseComponent();

            card.OpenComponent<CardBody>(7);
            card.AddAttribute(8, "ChildContent", body);
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderStudentsGrid(RenderTreeBuilder builder)
    {
        // The fieldset's disabled attribute follows the cascaded isReadonly flag. Blazor omits a
        // false boolean attribute, so the controls are disabled only when read-only is true.
        builder.OpenElement(0, "fieldset");
        builder.AddAttribute(1, "disabled", isReadonly);

        // Single selection keeps at most one student in selectedStudents, which both button
        // handlers rely on when they take First(). A row click triggers feature matching against
        // the rooms.
        builder.OpenComponent<TelerikGrid<StudentRoomAssignmentModel>>(2);
        builder.AddComponentParameter(3, "Data", _studentsList);
        builder.AddComponentParameter(4, "Sortable", true);
        builder.AddComponentParameter(5, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(6, "Groupable", true);
        builder.AddComponentParameter(7, "Reorderable", true);
        builder.AddComponentParameter(8, "FilterMode", GridFilterMode.FilterMenu);
        // RefreshList turns paging on only when more than 15 students are loaded, which matches
        // the default page size.
        builder.AddComponentParameter(9, "Pageable", studentsPageable);
        builder.AddComponentParameter(10, "OnRowClick", EventCallback.Factory.Create<GridRowClickEventArgs>(this, HandleStudentRowClicked));
        builder.AddComponentParameter(11, "Resizable", true);
        builder.AddComponentParameter(12, "SelectedItems", selectedStudents);
        builder.AddComponentParameter(13, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<StudentRoomAssignmentModel>>(this, value => selectedStudents = value));
        builder.AddComponentParameter(14, "PageSize", studentsPageSize);
        builder.AddComponentParameter(15, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => studentsPageSize = value));
        // The pager, export and toolbar fragments are the same methods the rooms grid uses.
        builder.AddComponentParameter(16, "GridSettings", (RenderFragment)RenderPagerSettings);
        builder.AddComponentParameter(17, "GridExport", (RenderFragment)RenderExcelExport);
        builder.AddComponentParameter(18, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
        builder.AddComponentParameter(19, "GridColumns", (RenderFragment)RenderStudentColumns);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderRoomsGrid(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "fieldset");
        builder.AddAttribute(1, "disabled", isReadonly);

        // This grid mirrors the students grid but has no row click handler. Its single selected
        // room is the one HandleAssignButtonClick assigns to.
        builder.OpenComponent<TelerikGrid<RoomListModel>>(2);
        builder.AddComponentParameter(3, "Data", _roomList);
        builder.AddComponentParameter(4, "Sortable", true);
        builder.AddComponentParameter(5, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(6, "Groupable", true);
        builder.AddComponentParameter(7, "Reorderable", true);
        builder.AddComponentParameter(8, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(9, "Pageable", roomsPageable);
        builder.AddComponentParameter(10, "Resizable", true);
        builder.AddComponentParameter(11, "SelectedItems", selectedRooms);
        builder.AddComponentParameter(12, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<RoomListModel>>(this, value => selectedRooms = value));
        builder.AddComponentParameter(13, "PageSize", roomsPageSize);
        builder.AddComponentParameter(14, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => roomsPageSize = value));
        builder.AddComponentParameter(15, "GridSettings", (RenderFragment)RenderPagerSettings);
        builder.AddComponentParameter(16, "GridExport", (RenderFragment)RenderExcelExport);
        builder.AddComponentParameter(17, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
        builder.AddComponentParameter(18, "GridColumns", (RenderFragment)RenderRoomColumns);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// The pager lets the user type a page number and choose from _gridPageSizes, where the null
    /// entry offers showing all rows.
    /// </summary>
    private void RenderPagerSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridPagerSettings>(0);
        builder.AddComponentParameter(1, "InputType", PagerInputType.Input);
        builder.AddComponentParameter(2, "PageSizes", _gridPageSizes);
        builder.CloseComponent();
    }

    /// <summary>
    /// Export includes all pages of the grid's data, not only the visible page, under one file name
    /// shared by both grids.
    /// </summary>
    private static void RenderExcelExport(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridExcelExport>(0);
        builder.AddComponentParameter(1, "FileName", "studentfirst-roomassignments-list");
        builder.AddComponentParameter(2, "AllPages", true);
        builder.CloseComponent();
    }

    /// <summary>
    /// The spacer markup pushes the export button and search box to the far end of the toolbar. The
    /// button's ExcelExport command uses the grid's GridExcelExport settings.
    /// </summary>
    private static void RenderToolBar(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");

        builder.OpenComponent<GridCommandButton>(1);
        builder.AddComponentParameter(2, "Command", "ExcelExport");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(icon =>
            icon.AddMarkupContent(4, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
        builder.CloseComponent();

        builder.OpenComponent<GridSearchBox>(5);
        builder.CloseComponent();
    }

    private void RenderStudentColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", "FullName");
        builder.AddComponentParameter(2, "Title", _loc["NAME"].Value);
        // Each name cell is a link-styled button that opens the student's housing page in a new
        // tab, using the row's StudentId captured in the closure.
        builder.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
        {
            var item = (StudentRoomAssignmentModel)context;

            cell.OpenElement(4, "button");
            cell.AddAttribute(5, "style", "white-space: nowrap;");
            cell.AddAttribute(6, "title", _loc["SHOW_STUDENT_IN_NEW_TAB"].Value);
            cell.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentNameClick(item.StudentId)));
            cell.AddAttribute(8, "class", "btn btn-link");
            cell.AddMarkupContent(9, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
            cell.AddContent(10, item.FullName);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(11);
        builder.AddComponentParameter(12, "Field", "StudentIdentifier");
        builder.AddComponentParameter(13, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
        builder.AddComponentParameter(14, "Title", _loc["STUDENT_NUMBER"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(15);
        builder.AddComponentParameter(16, "Field", "BuildingName");
        builder.AddComponentParameter(17, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(18, "Title", _loc["BUILDING"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(19);
        builder.AddComponentParameter(20, "Field", "RoomName");
        builder.AddComponentParameter(21, "Title", _loc["ROOM"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(22);
        builder.AddComponentParameter(23, "Field", "MealPlanName");
        builder.AddComponentParameter(24, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(25, "Title", _loc["MEAL_PLAN"].Value);
        builder.CloseComponent();

        // RoomId only anchors this column; the template shows Assign when RoomAssignmentId is 0
        // and Unassign otherwise. Both buttons are enabled only on the selected row, so the
        // handlers' use of selectedStudents.First() refers to that same row.
        builder.OpenComponent<GridColumn>(26);
        builder.AddComponentParameter(27, "Groupable", false);
        builder.AddComponentParameter(28, "Field", "RoomId");
        builder.AddComponentParameter(29, "Title", _loc["SELECT"].Value);
        builder.AddAttribute(30, "Template", (RenderFragment<object>)(context => cell =>
        {
            var student = (StudentRoomAssignmentModel)context;
            // Contains uses the default equality of the model, so only the row the grid put into
            // selectedStudents counts as selected. Under single selection that is at most one row.
            var isSelected = selectedStudents.Contains(student);

            if (student.RoomAssignmentId == 0)
            {
                cell.OpenComponent<TelerikButton>(31);
                cell.AddComponentParameter(32, "Enabled", isSelected);
                cell.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAssignButtonClick));
                cell.AddComponentParameter(34, "ButtonType", ButtonType.Button);
                cell.AddComponentParameter(35, "Title", _loc["ASSIGN"].Value);
                cell.AddAttribute(36, "ChildContent", (RenderFragment)(icon =>
                    icon.AddMarkupContent(37, "<i style=\"color: royalblue;\" class=\"fas fa-arrow-circle-right\"></i>")));
                cell.CloseComponent();
            }
            else
            {
                cell.OpenComponent<TelerikButton>(38);
                cell.AddComponentParameter(39, "Enabled", isSelected);
                cell.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleUnassignButtonClick));
                cell.AddComponentParameter(41, "ButtonType", ButtonType.Button);
                cell.AddComponentParameter(42, "Title", _loc["UNASSIGN"].Value);
                cell.AddAttribute(43, "ChildContent", (RenderFragment)(icon =>
                    icon.AddMarkupContent(44, "<i style=\"color: firebrick;\" class=\"fas fa-times-circle\"></i>")));
                cell.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The Match column shows the percentage computed in HandleStudentRowClicked and stays 0 until
    /// a student is clicked. The Vacancy column shows VacancyCount, which the assign and unassign
    /// handlers adjust locally.
    /// </summary>
    private void RenderRoomColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(2, "Field", "BuildingName");
        builder.AddComponentParameter(3, "Title", _loc["BUILDING"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(4);
        builder.AddComponentParameter(5, "Field", "Name");
        builder.AddComponentParameter(6, "Title", _loc["ROOM_NAME"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(7);
        builder.AddComponentParameter(8, "Field", "RoomTypeName");
        builder.AddComponentParameter(9, "Title", _loc["ROOM_TYPE"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(10);
        builder.AddComponentParameter(11, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(12, "Field", "FloorNumber");
        builder.AddComponentParameter(13, "Title", _loc["FLOOR"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(14);
        builder.AddComponentParameter(15, "Groupable", false);
        builder.AddComponentParameter(16, "Field", "Match");
        builder.AddComponentParameter(17, "Title", _loc["MATCH"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(18);
        builder.AddComponentParameter(19, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(20, "Field", "VacancyCount");
        builder.AddComponentParameter(21, "Title", _loc["VACANCY"].Value);
        builder.CloseComponent();
    }

    /// <summary>
    /// OnInitializedAsync
    /// </summary>
    /// <returns></returns>
    protected override async Task OnInitializedAsync()
    {
        // Terms whose TermType is "A" are left out, and the rest are ordered by StartDate for the
        // combo.
        var terms = await _termService.GetListAsync();
        _termList = [.. terms.Where(w => w.TermType != "A").OrderBy(o => o.StartDate)];
        _campusList = await _campusService.GetListAsync();

        // Preferences are requested with "0" as default. A null integer value becomes 0 through
        // GetValueOrDefault, which RefreshList treats as no selection, so both grids stay empty
        // until the user picks.
        var pref = await _userProfileService.GetPreferenceAsync("Campus", "0");

        if (pref != null)
        {
            _selectedCampusId = pref.GetIntValue().GetValueOrDefault();
        }

        pref = await _userProfileService.GetPreferenceAsync("Term", "0");

        if (pref != null)
        {
            _selectedTermId = pref.GetIntValue().GetValueOrDefault();
        }

        // This loads data only when both restored ids are positive.
        await RefreshList();
    }

    /// <summary>
    /// A null value skips the reload, so the grids keep showing the previous data. Otherwise the id
    /// is taken from the event payload before reloading.
    /// </summary>
    private async Task HandleTermDropDownChange(object value)
    {
        if (value != null)
        {
            _selectedTermId = Convert.ToInt32(value);

            await RefreshList();
        }
    }

    /// <summary>
    /// Handles the campus id the same way the term handler handles the term id.
    /// </summary>
    private async Task HandleCampusDropDownChange(object value)
    {
        if (value != null)
        {
            _selectedCampusId = Convert.ToInt32(value);
            await RefreshList();
        }
    }

    /// <summary>
    /// Calls the browser's window.open through JS interop with target _blank, so the relative
    /// housing route opens in a new tab.
    /// </summary>
    private async Task HandleStudentNameClick(int studentId)
    {
        var r = $"/students/{studentId}/housing";
        await jsRuntime.InvokeVoidAsync("open", r, "_blank");
    }

    /// <summary>
    /// Reloads only when both ids are positive. A null id makes the comparison false, so nothing is
    /// fetched and the current lists stay. Selections and the last-clicked student are cleared in
    /// every case, so buttons are disabled and the next row click recomputes match scores.
    /// </summary>
    private async Task RefreshList()
    {
        if (_selectedTermId > 0 && _selectedCampusId > 0)
        {

            // The student call takes no term or campus. Term-specific details come from the
            // separate assignments call that is merged in below.
            _studentsList = await _studentService.GetStudentForRoomAssignmentAsync();
            _roomList = (await _roomService.GetRoomsListAsync(HousingRoomType, _selectedTermId, _selectedCampusId)).ToList();
            _roomAssignments = await _termService.GetRoomAssignmentsListAsync((int)_selectedTermId, (int)_selectedCampusId);

            // Paging turns on only above 15 rows, the default page size, so short lists show
            // without a pager.
            roomsPageable = _roomList.Count > 15;
            studentsPageable = _studentsList.Count > 15;


            // Each assignment is merged into the first student row with the same PersonId. An
            // assignment with no matching student is dropped, and if one person has several
            // assignments the last one in the list wins. Rows left untouched keep the
            // RoomAssignmentId the student service returned.
            foreach (var assignment in _roomAssignments)
            {
                var student = _studentsList.FirstOrDefault(w => w.PersonId == assignment.PersonId);

                if (student != null)
                {
                    student.BuildingName = assignment.BuildingName;
                    student.MealPlanId = assignment.MealPlanId;
                    student.MealPlanName = assignment.MealPlanName;
                    student.MoveInDate = assignment.MoveInDate;
                    student.MoveOutDate = assignment.MoveOutDate;
                    student.RoomName = assignment.RoomName;
                    student.RoomId = assignment.RoomId;
                    student.RoomNumber = assignment.RoomNumber;
                    student.RoomAssignmentId = assignment.Id;
                }
            }
        }

        // Clearing both selections disables every Select-column button until a row is chosen
        // again.
        selectedRooms = Enumerable.Empty<RoomListModel>();
        selectedStudents = Enumerable.Empty<StudentRoomAssignmentModel>();
        lastStudentClickedId = 0;
    }

    /// <summary>
    /// HandleStudentRowClicked
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    protected async Task HandleStudentRowClicked(GridRowClickEventArgs args)
    {
        // Clicks whose item is not a student row are ignored.
        if (args.Item is not StudentRoomAssignmentModel student)
        {
            return;
        }

        // Clicking the already scored student again skips the profile call and the scoring.
        // RefreshList resets this id to 0, so the first click after a reload always recomputes.
        if (student.StudentId == lastStudentClickedId)
        {
            return;
        }

        lastStudentClickedId = student.StudentId;

        // Scores are reset first, so a missing profile or an empty feature list leaves every room
        // at 0 rather than the previous student's scores.
        _roomList.ForEach(r => r.Match = 0);

        var person = await _personService.GetHousingProfileAsync(student.PersonId);

        if (person != null)
        {
            // Feature lists are JSON arrays of SelectOptionModel, and an empty or null string
            // means no features. A non-empty string is expected to deserialize to a list.
            var studentBuildingFeatures = (string.IsNullOrEmpty(person.BuildingFeatures)
                ? new List<SelectOptionModel>()
                : JsonSerializer.Deserialize<List<SelectOptionModel>>(person.BuildingFeatures))!;

            var studentRoomFeatures = (string.IsNullOrEmpty(person.RoomFeatures)
                ? new List<SelectOptionModel>()
                : JsonSerializer.Deserialize<List<SelectOptionModel>>(person.RoomFeatures))!;

            // The maximum score is the total count of preferred features. With none, scoring is
            // skipped and all rooms stay at 0, which also avoids dividing by zero.
            var studentMaxRank = (decimal)studentBuildingFeatures.Count + studentRoomFeatures.Count;

            if (studentMaxRank > 0.00M)
            {
                foreach (var room in _roomList)
                {
                    var matchCount = 0.00M;

                    var buildingFeatures = (string.IsNullOrEmpty(room.BuildingFeatures)
                        ? new List<SelectOptionModel>()
                        : JsonSerializer.Deserialize<List<SelectOptionModel>>(room.BuildingFeatures))!;

                    var roomFeatures = (string.IsNullOrEmpty(room.RoomFeatures)
                        ? new List<SelectOptionModel>()
                        : JsonSerializer.Deserialize<List<SelectOptionModel>>(room.RoomFeatures))!;

                    // Each preferred feature, duplicates included, adds one when the room has a
                    // feature with the same Id. Building preferences are checked only against
                    // building features, and room preferences only against room features.
                    foreach (var sf in studentBuildingFeatures)
                    {
                        if (buildingFeatures.Any(w => w.Id == sf.Id))
                        {
                            matchCount++;
                        }
                    }

                    foreach (var sf in studentRoomFeatures)
                    {
                        if (roomFeatures.Any(w => w.Id == sf.Id))
                        {
                            matchCount++;
                        }
                    }

                    // The matched fraction is rounded to two decimals and then scaled to a
                    // percent. For example, 2 of 3 matching gives 2/3 = 0.666…, which rounds to
                    // 0.67 and becomes 67, while 3 of 3 gives 100. Decimal rounding sends
                    // midpoints to even, so 1 of 8 gives 0.125, then 0.12, then 12.
                    var r = Math.Round(matchCount / studentMaxRank, 2) * 100;

                    room.Match = Convert.ToInt32(r);
                }
            }
        }

        // Copying into a new List gives the rooms grid a new Data reference, so it re-reads the
        // updated Match values. The room objects themselves are the same instances.
        var t = _roomList.ToArray();

        this._roomList = t.ToList();
    }

    /// <summary>
    /// Handles the unassign button click.
    /// </summary>
    private async Task HandleUnassignButtonClick()
    {
        // Acts on the single selected student, and does nothing when none is selected.
        if (selectedStudents.Any())
        {
            var student = selectedStudents.First();

            // The room is looked up in the current rooms list by the student's RoomId. If that
            // room is not listed for this term and campus, no request is sent.
            var room = _roomList.FirstOrDefault(w => w.Id == student.RoomId);

            if (room == null)
            {
                return;
            }

            // The request needs the student's assignment id, which RefreshList or a previous
            // assign set on the row.
            var r = await _roomService.UnassignRoomAsync(room.Id, student.RoomAssignmentId);

            if (r.IsSuccessStatusCode)
            {
                notifier.ShowSuccess("Student Unassigned from Room");

                // The body of a successful response is read and discarded.
                await r.Content.ReadAsStringAsync();

                // Local state is updated without reloading: the room gains a vacancy and the
                // student's room fields are cleared, so the row shows Assign again on the next
                // render.
                room.VacancyCount++;

                student.RoomAssignmentId = 0;
                student.BuildingName = "";
                student.RoomId = 0;
                student.RoomNumber = "";
                student.RoomName = "";
            }
            else
            {
                // On failure the response body becomes the error detail, and no local state
                // changes.
                var s = await r.Content.ReadAsStringAsync();

                notifier.ShowError("Unassignment Failed", s);
            }

        }
    }

    /// <summary>
    /// Handles the assign button click.
    /// </summary>
    private async Task HandleAssignButtonClick()
    {
        // A selected room, a selected student and a term must all be present; otherwise a
        // localized warning is shown instead.
        if (selectedRooms.Any() && selectedStudents.Any() && _selectedTermId.HasValue)
        {
            var room = selectedRooms.First();
            var student = selectedStudents.First();

            // The request carries the student's PersonId, the room id and the selected term; the
            // campus is not part of it.
            var r = await _roomService.AssignPersonToRoomAsync(student.PersonId, room.Id, (int)_selectedTermId);

            if (r.IsSuccessStatusCode)
            {
                notifier.ShowSuccess("Student Assignment Saved");

                var s = await r.Content.ReadAsStringAsync();

                // A successful response must carry the new assignment id as plain integer text. If
                // it does not parse, the success notice has already been shown, but the row and
                // the vacancy stay unchanged until the next refresh.
                if (!int.TryParse(s, out var roomAssignmentId))
                {
                    return;
                }

                // The row takes its building, room id, number and name from the selected room, so
                // the grid shows the assignment and the button switches to Unassign without a
                // reload.
                student.RoomAssignmentId = roomAssignmentId;
                student.BuildingName = room.BuildingName;
                student.RoomId = room.Id;
                student.RoomNumber = room.RoomNumber;
                student.RoomName = room.Name;

                // The vacancy is lowered locally to match the new assignment, and the next
                // RefreshList replaces it with the value from the rooms service.
                room.VacancyCount--;
            }
            else
            {
                var s = await r.Content.ReadAsStringAsync();

                notifier.ShowError("Assignment Failed", s);
            }
        }
        else
        {
            notifier.ShowWarning(_loc["PLEASE_SELECT_A_STUDENT_ROOM_AND_TERM_BEFORE_ASSIGNING_THE_ROOM"]);
        }
    }
}
