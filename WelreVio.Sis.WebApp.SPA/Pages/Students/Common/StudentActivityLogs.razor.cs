/*
 * Shows a student's change history in a sortable, searchable, exportable Telerik grid, built by
 * hand in render-tree code rather than markup. BuildRenderTree wraps a card, and the card's
 * content methods nest the header, grid, export settings, toolbar and columns; each fragment reads
 * the component's fields when it renders. RefreshList loads the data: it looks up the student to
 * get a PersonId, then fetches that person's activity logs. It runs on first load, whenever the
 * routed StudentId changes, and from the toolbar refresh button.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

/// <summary>
/// The int route constraint means only numeric ids reach this page and bind to StudentId.
/// </summary>
[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/changelog")]
public class StudentActivityLogs : ComponentBase
{
    [CascadingParameter] public NotificationComponent notifier { get; set; }

    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IStatusesService _statusService { get; set; }
    [Inject] private IStudentsService _studentService { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [Parameter] public int StudentId { get; set; }

    /// <summary>
    /// Also serves as the threshold for turning paging on in RefreshList.
    /// </summary>
    private int _pageSize { get; set; } = 10;
    /// <summary>
    /// Set by RefreshList and true only when there are more rows than one page: with 10 rows it is
    /// false, and with 11 it is true.
    /// </summary>
    private bool _pageable { get; set; }
    /// <summary>
    /// Records which StudentId the current _data belongs to, so a re-render with the same id does
    /// not fetch again; it stays null until the first load.
    /// </summary>
    private int? _loadedStudentId;

    private List<StudentActivityLogDetailModel> _data = new();
    /// <summary>
    /// Starts empty so the grid gets a non-null selection before the user picks a row.
    /// </summary>
    private IEnumerable<StudentActivityLogDetailModel> _selectedRows = Enumerable.Empty<StudentActivityLogDetailModel>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor's diff can match frames between renders;
        // they must not be computed at run time.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pt-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildCardContent);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(4, "<style>\n    .k-scrollview-next .k-icon,\n    .k-scrollview-prev .k-icon {\n        font-size: 2.5em;\n    }\n</style>");
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(0);
        // A nested RenderFragment gets its own builder, so its sequence numbers restart at 0 and
        // only need to be unique within that fragment.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenElement(0, "span");
            header.AddAttribute(1, "class", "h6");
            header.AddContent(2, _loc["STUDENT_CHANGE_ACTIVITY"].Value);
            header.CloseElement();
        }));
        builder.CloseComponent();
        builder.OpenComponent<CardBody>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildGrid);
        builder.CloseComponent();
    }

    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "pb-4");
        builder.OpenComponent<TelerikGrid<StudentActivityLogDetailModel>>(3);
        // RefreshList replaces the list rather than filling this one, so the grid sees the new
        // data on the next render.
        builder.AddComponentParameter(4, "Data", _data);
        builder.AddComponentParameter(5, "Sortable", true);
        builder.AddComponentParameter(6, "PageSize", _pageSize);
        builder.AddComponentParameter(7, "Pageable", _pageable);
        builder.AddComponentParameter(8, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(9, "SelectedItems", _selectedRows);
        // Uses this component as the receiver, so the component re-renders after a selection and
        // passes _selectedRows back into the grid.
        builder.AddComponentParameter(10, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<StudentActivityLogDetailModel>>(this, OnSelect));
        builder.AddComponentParameter(11, "Resizable", true);
        builder.AddComponentParameter(12, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(13, "GridSettings", (RenderFragment)BuildGridSettings);
        builder.AddComponentParameter(14, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
        builder.AddComponentParameter(15, "GridColumns", (RenderFragment)BuildColumns);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildGridSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridExcelExport>(0);
        builder.AddComponentParameter(1, "FileName", "studentfirst-studentstatuschanges-export");
        // Exports every row, not just the current page.
        builder.AddComponentParameter(2, "AllPages", true);
        builder.CloseComponent();
    }

    private void BuildToolBar(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");

        // The "ExcelExport" command triggers the GridExcelExport configured in BuildGridSettings.
        builder.OpenComponent<GridCommandButton>(1);
        builder.AddComponentParameter(2, "Command", "ExcelExport");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(icon =>
            icon.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
        builder.CloseComponent();

        builder.OpenComponent<GridSearchBox>(4);
        // The search box waits 200 ms after typing stops before it filters.
        builder.AddComponentParameter(5, "DebounceDelay", 200);
        builder.CloseComponent();

        builder.OpenComponent<GridCommandButton>(6);
        builder.AddComponentParameter(7, "Title", _loc["REFRESH"].Value);
        // This button has no Command and reloads through OnClick; the EventCallback re-renders the
        // page once the reload finishes.
        builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(icon =>
            icon.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", "ActivityDate");
        builder.AddComponentParameter(2, "Title", _loc["CHANGE_DATE"].Value);
        // The template formats the date for display, while Field stays ActivityDate so sorting and
        // filtering act on the underlying value.
        builder.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
        {
            var log = context as StudentActivityLogDetailModel;
            cell.OpenElement(0, "span");
            cell.AddContent(1, log.ActivityDate.ToLocalDateTimeString());
            cell.CloseElement();
        }));
        builder.CloseComponent();

        AddColumn(builder, 4, "PropertyName", "PROPERTY");
        AddColumn(builder, 5, "PreviousValue", "PREVIOUS_VALUE");
        AddColumn(builder, 6, "NewValue", "NEW_VALUE");
        // A checkbox list suits ActivityType because it lets the user filter on several distinct
        // values at once.
        AddColumn(builder, 7, "ActivityType", "CHANGE_TYPE", FilterMenuType.CheckBoxList);
        AddColumn(builder, 8, "Comment", "COMMENT");
        AddColumn(builder, 9, "ByUserName", "CHANGED_BY_USER");
    }

    private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, FilterMenuType? filterMenuType = null)
    {
        // Each region gets its own sequence scope, so the inner numbers 0 to 3 can repeat across
        // calls; the outer sequence keeps the columns apart.
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", field);
        builder.AddComponentParameter(2, "Title", _loc[titleKey].Value);
        // When no filter type is passed, the grid's default filter menu is used.
        if (filterMenuType.HasValue)
        {
            builder.AddComponentParameter(3, "FilterMenuType", filterMenuType);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        await RefreshList();
    }

    /// <summary>
    /// On first load OnInitializedAsync has already set _loadedStudentId, so this check skips a
    /// second fetch. Navigating from student 5 to student 7 reuses the component, and 7 ≠ 5
    /// triggers a reload.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (_loadedStudentId != StudentId)
        {
            await RefreshList();
        }
    }

    private async Task RefreshList()
    {
        _loadedStudentId = StudentId;
        // The logs are keyed by person rather than student, so the student record is fetched first
        // to get its PersonId.
        var student = await _studentService.GetAsync(StudentId);

        // The relative path is resolved by the named client; for example, PersonId 42 requests
        // People/42/ActivityLogs/AllDetails.
        _data = await _httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<List<StudentActivityLogDetailModel>>($"People/{student.PersonId}/ActivityLogs/AllDetails");

        _pageable = _data.Count > _pageSize;
    }

    private async Task HandleRefreshClick()
    {
        await RefreshList();
    }

    private void OnSelect(IEnumerable<StudentActivityLogDetailModel> items)
    {
        // Stores the selection so the next render passes it back as SelectedItems.
        _selectedRows = items;
    }
}
