/*
 * Shows the groups a student belongs to in a card holding a Telerik grid, with Excel export, a
 * search box and a refresh button. The list is loaded from IStudentsService for the route's
 * StudentId when the component initializes, again whenever that parameter changes to another
 * student, and on each refresh click. RefreshList sets both the rows and whether paging is on.
 * Each group name is a button that moves client-side to that group's page, and grid selection is
 * stored back in _selectedRows.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Extensions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

/// <summary>
/// The :int constraint means only a numeric id segment matches this route; any other value never
/// reaches StudentId.
/// </summary>
[Route("/students/{StudentId:int}/studentgroups")]
[Layout(typeof(StudentLayout))]
public class StudentGroups : ComponentBase
{
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStudentsService _studentService { get; set; }
    [Parameter] public int StudentId { get; set; }
    [Parameter] public bool UserCanConfirm {  get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }


    /// <summary>
    /// Computed in RefreshList, so the pager only appears once there are more rows than fit on one
    /// page.
    /// </summary>
    private bool _pageable { get; set; }
    /// <summary>
    /// The StudentId whose groups are currently loaded, compared against the parameter to tell a
    /// real student change from an ordinary re-render.
    /// </summary>
    private int _id { get; set; }
    /// <summary>
    /// Gates the whole grid block; when false the outer sized div is still emitted but left empty.
    /// </summary>
    bool _showGridPane { get; set; } = true;
    private int _pageSize { get; set; } = 10;
    /// <summary>
    /// Fed to the grid as SelectedItems and replaced by OnSelect, so the grid's selection survives
    /// re-renders.
    /// </summary>
    IEnumerable<StudentGroupListModel> _selectedRows { get; set; } = Enumerable.Empty<StudentGroupListModel>();
    private StudentGroupListModel _selectedItem { get; set; }
    /// <summary>
    /// Replaced as a whole by RefreshList; the grid receives the new list reference on the next
    /// render.
    /// </summary>
    List<StudentGroupListModel> _data = new List<StudentGroupListModel>() { };

    /// <summary>
    /// A hand-written render tree: sequence numbers are fixed constants so Blazor's diff can match
    /// frames between renders, and every Open call must be paired with its Close in the same
    /// nesting order.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pt-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(6, "span");
                header.AddAttribute(7, "class", "h6");
                header.AddContent(8, _loc["GROUPS"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.AddMarkupContent(9, "\n        ");
            card.OpenComponent<CardBody>(10);
            card.AddAttribute(11, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenElement(12, "div");
                body.AddAttribute(13, "style", "height: calc(100vh - 10rem);");
                if (_showGridPane)
                {
                    body.OpenElement(14, "div");
                    body.AddAttribute(15, "class", "pb-4");
                    body.OpenComponent<TelerikGrid<StudentGroupListModel>>(16);
                    body.AddComponentParameter(17, "Data", _data);
                    body.AddComponentParameter(18, "Sortable", true);
                    body.AddComponentParameter(19, "PageSize", _pageSize);
                    body.AddComponentParameter(20, "Pageable", _pageable);
                    body.AddComponentParameter(21, "SelectionMode", GridSelectionMode.Single);
                    // SelectedItems plus SelectedItemsChanged form a two-way binding; with Single
                    // selection mode the sequence holds at most one row.
                    body.AddComponentParameter(22, "SelectedItems", _selectedRows);
                    body.AddComponentParameter(23, "SelectedItemsChanged",
                        EventCallback.Factory.Create<IEnumerable<StudentGroupListModel>>(this, groupList => OnSelect(groupList)));
                    body.AddComponentParameter(24, "Resizable", true);
                    body.AddComponentParameter(25, "FilterMode", GridFilterMode.FilterMenu);
                    body.AddComponentParameter(26, "GridExport", (RenderFragment)(export =>
                    {
                        export.OpenComponent<GridExcelExport>(27);
                        export.AddComponentParameter(28, "FileName", "studentfirst-studentgroups-export");
                        // AllPages exports every row of _data, not only the page currently shown.
                        export.AddComponentParameter(29, "AllPages", true);
                        export.CloseComponent();
                    }));
                    body.AddComponentParameter(30, "GridToolBarTemplate", (RenderFragment)(toolbar =>
                    {
                        toolbar.AddMarkupContent(31, "<span class=\"k-toolbar-spacer\"></span>\n                                ");
                        toolbar.OpenComponent<GridCommandButton>(32);
                        toolbar.AddComponentParameter(33, "Command", "ExcelExport");
                        toolbar.AddAttribute(34, "ChildContent", (RenderFragment)(icon =>
                        {
                            icon.AddMarkupContent(35, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
                        }));
                        toolbar.CloseComponent();
                        toolbar.AddMarkupContent(36, "\n                                ");
                        toolbar.OpenComponent<GridSearchBox>(37);
                        // The search filters the grid only after typing pauses for 200 ms.
                        toolbar.AddComponentParameter(38, "DebounceDelay", 200);
                        toolbar.CloseComponent();
                        toolbar.AddMarkupContent(39, "\n                                ");
                        toolbar.OpenComponent<GridCommandButton>(40);
                        toolbar.AddComponentParameter(41, "Title", _loc["REFRESH"].Value);
                        toolbar.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                        toolbar.AddAttribute(43, "ChildContent", (RenderFragment)(icon =>
                        {
                            icon.AddMarkupContent(44, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                        }));
                        toolbar.CloseComponent();
                    }));
                    body.AddComponentParameter(45, "GridColumns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridColumn>(46);
                        columns.AddComponentParameter(47, "Field", "Name");
                        columns.AddComponentParameter(48, "Title", _loc["GROUP_NAME"].Value);
                        // The template receives the row as object; anything that is not a
                        // StudentGroupListModel renders an empty cell.
                        columns.AddComponentParameter(49, "Template", (RenderFragment<object>)(nameContext => cell =>
                        {
                            if (nameContext is StudentGroupListModel item)
                            {
                                string caption = item.Name;
                                // A row with a snapshot shows its name followed by the localized
                                // AS_OF text and the local date-time; without a snapshot only the
                                // name is shown.
                                if (item.SnapshotDateTime.HasValue)
                                {
                                    caption += $" {_loc["AS_OF"]} {item.SnapshotDateTime.ToLocalDateTimeString()}";
                                }
                                cell.OpenElement(50, "button");
                                cell.AddAttribute(51, "class", "btn-link");
                                // The lambda captures this row's item, so each button navigates to
                                // its own group.
                                cell.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                                cell.AddContent(53, caption);
                                cell.CloseElement();
                            }
                        }));
                        columns.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                }
                body.CloseElement();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(54, "\n");
        builder.AddMarkupContent(55, "<style>\n    .k-scrollview-next .k-icon,\n    .k-scrollview-prev .k-icon {\n        font-size: 2.5em;\n    }\n</style>");
    }

    /// <summary>
    /// Setting _id before loading means the OnParametersSetAsync that follows initialization sees
    /// no change and skips a second load.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _id = StudentId;
        await RefreshList();
    }
    /// <summary>
    /// Blazor reuses this instance when the route moves to another student, so this is where that
    /// change is detected and the list reloaded.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (StudentId != _id)
        {
            _id = StudentId;
            await RefreshList();
        }
    }
    private async Task RefreshList()
    {
        // The service result replaces _data outright; it is used as a List so Count is available.
        _data = await _studentService.GetGroupListAsync(_id);
        // With the page size of 10, exactly 10 rows give false and no pager, while 11 rows give
        // true.
        _pageable = _data.Count > _pageSize;
    }
    /// <summary>
    /// Called through an EventCallback, so the component re-renders after the reload finishes.
    /// </summary>
    private async Task HandleRefreshClick()
    {
        await RefreshList();
    }

    void OnSelect(IEnumerable<StudentGroupListModel> items)
    {
        _selectedRows = items;
    }
    void HandleDetailItemEditClick(StudentGroupListModel item)
    {
        // forceLoad false keeps this a client-side navigation within the running app.
        _navigationManager.NavigateTo($"/main/studentgrouplist/{item.Id}", false);
    }
}
