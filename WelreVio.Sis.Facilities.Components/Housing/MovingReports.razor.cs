/*
 * Shows a page where a user picks a term and a campus and sees the housing rooms for that pair in
 * a Telerik grid. The markup is built by hand in BuildRenderTree and the helper render methods,
 * all reading the component's fields. On start it loads terms and campuses, takes both starting
 * selections from user preferences and calls RefreshList. Changing either combo box or the vacancy
 * checkbox calls RefreshList again. RefreshList reloads rooms and room assignments only when both
 * ids are positive, filters out full rooms when asked, decides whether the grid pages and clears
 * the grid selection.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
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
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ITermsService = WelreVio.Sis.WebApp.Shared.Services.Facilities.ITermsService;

namespace WelreVio.Sis.Facilities.Components.Housing;

/// <summary>
/// Reached at this route and rendered through BuildRenderTree instead of Razor markup, so every
/// element and binding below is written as explicit builder calls.
/// </summary>
[Route("/facilities/housing/movingreports")]
public class MovingReports : ComponentBase
{
    #region Parameters
    [CascadingParameter] public NotificationComponent? notifier { get; set; }
    #endregion Parameters

    #region Variables
    /// <summary>
    /// The lists start empty, not null, so the first render, which can happen before
    /// OnInitializedAsync finishes, binds the combo boxes and grid to empty data.
    /// </summary>
    private List<TermListModel> _termList = new();
    private List<RoomListModel> _roomList = new();
    private List<CampusListModel> _campusList = new();
    /// <summary>
    /// Passed as the room type argument of GetRoomsListAsync so only rooms of this type are
    /// fetched.
    /// </summary>
    private const string HousingRoomType = "H";
    #endregion Variables

    #region Component's Property
    /// <summary>
    /// Replaced in RefreshList with the assignments for the same term and campus used for the room
    /// list.
    /// </summary>
    List<RoomAssignmentListModel> _roomAssignments { get; set; } = new();
    /// <summary>
    /// Two-way bound to the grid's SelectedItems, and reset to empty at the end of every
    /// RefreshList.
    /// </summary>
    IEnumerable<RoomListModel> selectedRooms { get; set; } = new List<RoomListModel>();
    /// <summary>
    /// Null until preferences load; RefreshList treats null and 0 alike as no selection.
    /// </summary>
    private int? _selectedTermId { get; set; } = null;
    private int? _selectedCampusId { get; set; } = null;
    /// <summary>
    /// Recomputed on every reload from the filtered room count.
    /// </summary>
    private bool roomsPageable { get; set; }
    int roomsPageSize { get; set; } = 15;
    /// <summary>
    /// Defaults to true, so the first list shows only rooms whose VacancyCount is above zero.
    /// </summary>
    bool showRoomsWithVacancyOnly { get; set; } = true;
    /// <summary>
    /// Expression-bodied, so each read builds a new list; the first entry, 15, is also the
    /// threshold RefreshList uses to turn paging on.
    /// </summary>
    List<int?> _gridPageSizes => new() { 15, 30, 50, 100, null };
    #endregion Component's Property

    #region Services
    [Inject] private IUserProfileService _userProfileService { get; set; } = default!;
    [Inject] IJSRuntime jsRuntime { get; set; } = default!;
    [Inject] ICampusesService _campusService { get; set; } = default!;
    [Inject] IRoomsService _roomService { get; set; } = default!;
    [Inject] IStudentsService _studentService { get; set; } = default!;
    [Inject] ITermsService _termService { get; set; } = default!;
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    #endregion Services

    #region Render

    /// <summary>
    /// Sequence numbers are fixed constants that Blazor uses to diff renders, so each must stay
    /// tied to its call and rise within a method; gaps are allowed, reuse or reordering is not.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");

        builder.OpenElement(2, "div");
        builder.OpenElement(3, "h5");
        builder.AddContent(4, _loc["MOVE_IN_OUT_REPORTS"].Value);
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "pb-2");

        builder.OpenComponent<SetupLabel>(8);
        builder.AddComponentParameter(9, "For", "TermId");
        builder.AddComponentParameter(10, "Route", "/settings/config/{instid}/academics/terms");
        builder.AddComponentParameter(11, "Name", $"{_loc["TERM"]}:");
        builder.CloseComponent();

        // Value, ValueChanged and ValueExpression together do what @bind-Value would; the
        // expression tells the component which field it edits.
        Expression<Func<int?>> termExpression = () => _selectedTermId;
        builder.OpenComponent<TelerikComboBox<TermListModel, int?>>(13);
        builder.AddComponentParameter(14, "Data", _termList);
        builder.AddComponentParameter(15, "Id", "TermId");
        builder.AddComponentParameter(16, "Width", "300px");
        builder.AddComponentParameter(17, "TextField", "Name");
        builder.AddComponentParameter(18, "ValueField", "Id");
        // ValueChanged only stores the id, while OnChange reloads the rooms; clearing the box sets
        // the id to null through ValueChanged but OnChange skips the reload, so the grid keeps the
        // previous rooms.
        builder.AddComponentParameter(19, "OnChange", EventCallback.Factory.Create<object>(this, HandleTermDropDownChange));
        builder.AddComponentParameter(20, "Value", _selectedTermId);
        builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _selectedTermId = value));
        builder.AddComponentParameter(22, "ValueExpression", termExpression);
        builder.CloseComponent();

        builder.OpenComponent<SetupLabel>(24);
        builder.AddComponentParameter(25, "For", "CampusId");
        builder.AddComponentParameter(26, "Route", "/settings/config/{instid}/institution/campuses");
        builder.AddComponentParameter(27, "Name", $"{_loc["CAMPUS"]}:");
        builder.CloseComponent();

        Expression<Func<int?>> campusExpression = () => _selectedCampusId;
        builder.OpenComponent<TelerikComboBox<CampusListModel, int?>>(29);
        builder.AddComponentParameter(30, "Data", _campusList);
        builder.AddComponentParameter(31, "Id", "CampusId");
        builder.AddComponentParameter(32, "Width", "300px");
        builder.AddComponentParameter(33, "TextField", "Name");
        builder.AddComponentParameter(34, "ValueField", "Id");
        builder.AddComponentParameter(35, "OnChange", EventCallback.Factory.Create<object>(this, HandleCampusDropDownChange));
        builder.AddComponentParameter(36, "Value", _selectedCampusId);
        builder.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _selectedCampusId = value));
        builder.AddComponentParameter(38, "ValueExpression", campusExpression);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<TelerikCard>(40);
        // The card content is a method group cast to RenderFragment, so RenderRoomsCard runs with
        // its own builder, and its sequence numbers only need to be consistent within that method.
        builder.AddAttribute(41, "ChildContent", (RenderFragment)RenderRoomsCard);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderRoomsCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(42);
        builder.AddAttribute(43, "ChildContent", (RenderFragment)RenderRoomsCardHeader);
        builder.CloseComponent();

        builder.OpenComponent<CardBody>(48);
        builder.AddAttribute(49, "ChildContent", (RenderFragment)RenderRoomsGrid);
        builder.CloseComponent();
    }

    private void RenderRoomsCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(44, "span");
        builder.AddAttribute(45, "class", "h5");
        builder.AddContent(46, _loc["ROOMS"].Value);
        builder.CloseElement();
    }

    private void RenderRoomsGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<RoomListModel>>(50);
        // RefreshList assigns a new list instead of changing this one, so the grid sees a new Data
        // reference after each reload.
        builder.AddComponentParameter(51, "Data", _roomList);
        builder.AddComponentParameter(52, "Sortable", true);
        builder.AddComponentParameter(53, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(54, "Resizable", true);
        builder.AddComponentParameter(55, "Reorderable", true);
        builder.AddComponentParameter(56, "FilterMode", GridFilterMode.FilterMenu);
        // Paging is on only when there are more rooms than the smallest page size: 16 rooms gives
        // a pager, 15 does not.
        builder.AddComponentParameter(57, "Pageable", roomsPageable);
        builder.AddComponentParameter(58, "Navigable", true);
        builder.AddComponentParameter(59, "SelectedItems", selectedRooms);
        builder.AddComponentParameter(60, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<RoomListModel>>(this, value => selectedRooms = value));
        builder.AddComponentParameter(61, "PageSize", roomsPageSize);
        builder.AddComponentParameter(62, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => roomsPageSize = value));
        builder.AddComponentParameter(63, "GridSettings", (RenderFragment)RenderGridSettings);
        builder.AddComponentParameter(67, "GridExport", (RenderFragment)RenderGridExport);
        builder.AddComponentParameter(71, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
        builder.AddComponentParameter(90, "GridColumns", (RenderFragment)RenderGridColumns);
        builder.CloseComponent();
    }

    private void RenderGridSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridPagerSettings>(64);
        builder.AddComponentParameter(65, "InputType", PagerInputType.Input);
        builder.AddComponentParameter(66, "PageSizes", _gridPageSizes);
        builder.CloseComponent();
    }

    private void RenderGridExport(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridExcelExport>(68);
        builder.AddComponentParameter(69, "FileName", "studentfirst-roomassignments-list");
        // Exports every filtered row, not only the visible page.
        builder.AddComponentParameter(70, "AllPages", true);
        builder.CloseComponent();
    }

    private void RenderGridToolBar(RenderTreeBuilder builder)
    {
        Expression<Func<bool>> vacancyExpression = () => showRoomsWithVacancyOnly;
        builder.OpenComponent<TelerikCheckBox<bool>>(72);
        builder.AddComponentParameter(73, "Id", "show-vacant");
        builder.AddComponentParameter(74, "Value", showRoomsWithVacancyOnly);
        // The handler stores the flag and reloads from the service, because the vacancy filter is
        // applied in RefreshList after fetching, not inside the grid.
        builder.AddComponentParameter(75, "ValueChanged", EventCallback.Factory.Create<bool>(this, async value => { showRoomsWithVacancyOnly = value; await RefreshList(); }));
        builder.AddComponentParameter(76, "ValueExpression", vacancyExpression);
        builder.CloseComponent();

        builder.OpenElement(78, "label");
        builder.AddAttribute(79, "for", "show-vacant");
        builder.AddAttribute(80, "class", "k-checkbox-label checkbox-label");
        builder.AddAttribute(81, "title", _loc["SHOW_ONLY_AVAILABLE_ROOMS"].Value);
        builder.AddContent(82, _loc["VACANCY_ONLY"].Value);
        builder.CloseElement();

        // Telerik's toolbar spacer pushes the export button and search box to the far end of the
        // toolbar.
        builder.AddMarkupContent(83, "<span class=\"k-toolbar-spacer\"></span>");

        builder.OpenComponent<GridCommandButton>(84);
        // The ExcelExport command runs the GridExcelExport set up in RenderGridExport.
        builder.AddComponentParameter(85, "Command", "ExcelExport");
        builder.AddAttribute(86, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(87, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
        builder.CloseComponent();

        builder.OpenComponent<GridSearchBox>(89);
        builder.CloseComponent();
    }

    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(91);
        // A checkbox-list filter menu lets the user tick several values of this column instead of
        // typing a condition.
        builder.AddComponentParameter(92, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(93, "Field", "BuildingName");
        builder.AddComponentParameter(94, "Title", _loc["BUILDING"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(96);
        builder.AddComponentParameter(97, "Field", "Name");
        builder.AddComponentParameter(98, "Title", _loc["ROOM_NAME"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(100);
        builder.AddComponentParameter(101, "Field", "RoomTypeName");
        builder.AddComponentParameter(102, "Title", _loc["ROOM_TYPE"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(104);
        builder.AddComponentParameter(105, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(106, "Field", "FloorNumber");
        builder.AddComponentParameter(107, "Title", _loc["FLOOR_NUMBER"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(109);
        builder.AddComponentParameter(110, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(111, "Field", "VacancyCount");
        builder.AddComponentParameter(112, "Title", _loc["VACANCY"].Value);
        builder.CloseComponent();
    }

    #endregion Render

    #region On Init

    protected override async Task OnInitializedAsync()
    {
        // Drops terms whose TermType is "A" and sorts the rest by StartDate ascending, earliest
        // first.
        _termList = (await _termService.GetListAsync()).Where(w => w.TermType != "A").OrderBy(o => o.StartDate).ToList();

        _campusList = await _campusService.GetListAsync();

        // Asks for the preference with "0" as the default. If GetIntValue yields null,
        // GetValueOrDefault stores 0, which RefreshList treats as no campus.
        var campusPreference = await _userProfileService.GetPreferenceAsync("Campus", "0");
        if (campusPreference != null)
        {
            _selectedCampusId = campusPreference.GetIntValue().GetValueOrDefault();
        }

        var termPreference = await _userProfileService.GetPreferenceAsync("Term", "0");
        if (termPreference != null)
        {
            _selectedTermId = termPreference.GetIntValue().GetValueOrDefault();
        }

        // Runs only after both ids are set, so one reload covers both stored preferences.
        await RefreshList();
    }

    #endregion

    #region Action
    private async Task HandleTermDropDownChange(object value)
    {
        // Null arrives when the box is cleared; nothing is reloaded then.
        if (value != null)
        {
            // Convert.ToInt32 throws for a value it cannot convert, so OnChange must pass the
            // numeric Id field.
            _selectedTermId = Convert.ToInt32(value);
            await RefreshList();
        }
    }

    private async Task HandleCampusDropDownChange(object value)
    {
        if (value != null)
        {
            _selectedCampusId = Convert.ToInt32(value);
            await RefreshList();
        }
    }

    private async Task HandleStudentNameClick(int studentId)
    {
        var url = $"/students/{studentId}/housing";
        // Calls the browser's window.open through JS interop, so the student's housing page opens
        // in a new tab and this report stays open.
        await jsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    private async Task RefreshList()
    {
        // A lifted comparison with null is false, so a null or 0 term id, and likewise a campus
        // id, skips the reload.
        if (_selectedTermId > 0)
        {
            if (_selectedCampusId > 0)
            {
                var result = await _roomService.GetRoomsListAsync(HousingRoomType, _selectedTermId!.Value, _selectedCampusId!.Value);
                // When the flag is on, only rooms with VacancyCount above zero are kept: rooms
                // with 2, 0 and 1 vacancies give a list of 2. When it is off, every fetched room
                // is kept.
                _roomList = result.Where(w => !showRoomsWithVacancyOnly || w.VacancyCount > 0).ToList();

                _roomAssignments = await _termService.GetRoomAssignmentsListAsync(_selectedTermId!.Value, _selectedCampusId!.Value);

                // Uses the count after the vacancy filter, so hiding full rooms can turn paging
                // off.
                roomsPageable = _roomList.Count > _gridPageSizes[0];

            }
        }
        // Runs even when no reload happened, so any earlier row selection is dropped on every
        // call.
        selectedRooms = Enumerable.Empty<RoomListModel>();
    }


    #endregion Action
}
