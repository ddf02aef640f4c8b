/*
 * Renders a routed Blazor page that lists graduation processing batches in a Telerik grid inside a
 * card, with the whole tree built in code through RenderTreeBuilder. On first load and on the
 * toolbar refresh button, RefreshList fetches programs, a filtered set of statuses, campuses and
 * the batch list from injected services. It then fills each batch's comma-separated name columns
 * from that batch's id lists. The grid reference captured in BuildCardBody is passed to the
 * header's GridSettingsComponent, and the grid's OnStateInit hands its state to that component to
 * open a default view. Clicking a batch name or the new-batch button navigates to that batch's
 * route.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Helpers;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.AspNetCore.Components.Web;

namespace WelreVio.Sis.Academics.Components.GraduationHonorPolicies;

[Route("/academics/graduationprocessing")]
public class GraduationProcessingList : ComponentBase
{
    [CascadingParameter]
    public NotificationComponent? notifier { get; set; }
    /// <summary>
    /// Cascaded from an ancestor; when true, the toolbar leaves out the new-batch button and its
    /// generating indicator but keeps export, search and refresh.
    /// </summary>
    [CascadingParameter]
    public bool isReadonly { get; set; } = false;

    [Inject]
    protected IStatusesService _statusService { get; set; } = null!;
    [Inject]
    protected ICampusesService _campusService { get; set; } = null!;
    [Inject]
    protected IProgramsService _programService { get; set; } = null!;
    [Inject]
    protected IGraduationProcessingService _graduationProcessingService { get; set; } = null!;
    [Inject]
    protected IUserProfileService _userProfileService { get; set; } = null!;
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    [Inject]
    protected NavigationManager _navigationManager { get; set; } = null!;
    [Inject]
    protected IHttpClientFactory _httpClientFactory { get; set; } = null!;

    /// <summary>
    /// Starts at 15, the first entry of _gridPageSizes, and is kept in step with the pager through
    /// PageSizeChanged.
    /// </summary>
    private int _pageSize = 15;
    /// <summary>
    /// Set by the reference capture in BuildCardBody only after the grid has rendered, so it is
    /// null while the first render builds the header.
    /// </summary>
    private TelerikGrid<GraduationProcessingListModel>? graduationProcessingGrid { get; set; }
    /// <summary>
    /// HandleGridStateInit dereferences this without a null check, so it must already be captured
    /// when the grid raises OnStateInit.
    /// </summary>
    private GridSettingsComponent<GraduationProcessingListModel>? graduationProcessingGridSettings { get; set; }
    /// <summary>
    /// Replaced as a whole by RefreshList and passed to the grid as Data on each render.
    /// </summary>
    private List<GraduationProcessingListModel> _data { get; set; } = [];

    /// <summary>
    /// The trailing null adds an option to the pager's size list alongside the four fixed sizes.
    /// </summary>
    private List<int?> _gridPageSizes => [15, 30, 50, 100, null];
    /// <summary>
    /// Chooses what BuildToolBar shows: the generating text and loader when true, the new-batch
    /// button when false.
    /// </summary>
    private bool _newBatchClicked { get; set; } = false;

    /// <summary>
    /// Sequence numbers here and in the nested fragments are fixed literals, because Blazor's
    /// diffing matches frames by them; each must stay constant for its frame.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildCardContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(4);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildCardHeader);
        builder.CloseComponent();
        builder.OpenComponent<CardBody>(12);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)BuildCardBody);
        builder.CloseComponent();
    }

    private void BuildCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridSettingsComponent<GraduationProcessingListModel>>(6);
        builder.AddComponentParameter(7, "SettingsName", "GraduationProcessingSettings");
        builder.AddComponentParameter(8, "Title", (string)_loc["GRADUATION_PROCESSING"]);
        // On the first render this is still null, since the grid is captured after the header has
        // been built; later renders pass the real instance.
        builder.AddComponentParameter(9, "Grid", graduationProcessingGrid);
        builder.AddComponentReferenceCapture(10, value => graduationProcessingGridSettings = (GridSettingsComponent<GraduationProcessingListModel>)value);
        builder.CloseComponent();
    }

    private void BuildCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");
        builder.OpenComponent<TelerikGrid<GraduationProcessingListModel>>(16);
        builder.AddComponentParameter(17, "Pageable", true);
        builder.AddComponentParameter(18, "Sortable", true);
        builder.AddComponentParameter(19, "Groupable", true);
        builder.AddComponentParameter(20, "Reorderable", true);
        builder.AddComponentParameter(21, "Resizable", true);
        builder.AddComponentParameter(22, "ShowColumnMenu", true);
        builder.AddComponentParameter(23, "Height", "100%");
        builder.AddComponentParameter(24, "Width", "100%");
        builder.AddComponentParameter(25, "SelectionMode", GridSelectionMode.Single);
        // Routes the grid's state initialization to HandleGridStateInit, which lets the settings
        // component open its default view.
        builder.AddComponentParameter(26, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<GraduationProcessingListModel>>(this, HandleGridStateInit));
        builder.AddComponentParameter(27, "Data", _data);
        builder.AddComponentParameter(28, "PageSize", _pageSize);
        // Writing the new size back to _pageSize means the next render passes the chosen size
        // instead of resetting the pager to the old value.
        builder.AddComponentParameter(29, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => _pageSize = value));
        builder.AddComponentParameter(30, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridPagerSettings>(31);
            settings.AddComponentParameter(32, "InputType", PagerInputType.Input);
            settings.AddComponentParameter(33, "PageSizes", _gridPageSizes);
            settings.CloseComponent();
        }));
        builder.AddComponentParameter(34, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(35);
            export.AddComponentParameter(36, "FileName", "studentfirst-GradProcessingReport-export");
            // Exports every row of the data, not only the current page.
            export.AddComponentParameter(37, "AllPages", true);
            export.CloseComponent();
        }));
        builder.AddComponentParameter(38, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
        // The toolbar uses sequence numbers 39 to 62, so the columns fragment continues from 63
        // and the reference capture takes 119, above every number the column builders use.
        builder.AddComponentParameter(63, "GridColumns", (RenderFragment)BuildColumns);
        builder.AddComponentReferenceCapture(119, value => graduationProcessingGrid = (TelerikGrid<GraduationProcessingListModel>)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildToolBar(RenderTreeBuilder builder)
    {
        // In read-only mode nothing is rendered before the spacer, so the remaining buttons still
        // sit at the right.
        if (!isReadonly)
        {
            if (_newBatchClicked)
            {
                builder.OpenElement(39, "span");
                builder.AddContent(40, (string)_loc["GENERATING_BATCH"]);
                builder.AddContent(41, " \u00A0");
                builder.CloseElement();
                builder.OpenComponent<TelerikLoader>(43);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<GridCommandButton>(44);
                builder.AddComponentParameter(45, "Icon", (object)FontIcon.Plus);
                builder.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleNewBatchClick));
                builder.AddAttribute(47, "ChildContent", (RenderFragment)(content => content.AddContent(48, (string)_loc["NEW_BATCH"])));
                builder.CloseComponent();
            }
        }

        // The spacer pushes the export, search and refresh controls to the far end of the toolbar.
        builder.AddMarkupContent(49, "<span class=\"k-toolbar-spacer\"></span>");
        builder.OpenComponent<GridCommandButton>(50);
        // The built-in ExcelExport command uses the GridExcelExport settings passed in
        // BuildCardBody.
        builder.AddComponentParameter(51, "Command", "ExcelExport");
        builder.AddAttribute(52, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(53, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
        builder.CloseComponent();
        builder.OpenComponent<GridSearchBox>(55);
        // Waits 200 ms after the last keystroke before applying the search to the grid.
        builder.AddComponentParameter(56, "DebounceDelay", 200);
        builder.CloseComponent();
        builder.OpenComponent<GridCommandButton>(58);
        builder.AddComponentParameter(59, "Title", (string)_loc["REFRESH"]);
        builder.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
        builder.AddAttribute(61, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(62, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(64);
        builder.AddComponentParameter(65, "Title", (string)_loc["PROCESS_IDENTIFIER"]);
        builder.AddComponentParameter(66, "Width", "200px");
        builder.AddComponentParameter(67, "Field", "Name");
        // The grid passes each row as object; the cast recovers the model so its Id can be bound
        // into the click handler and its Name shown as the button text.
        builder.AddAttribute(68, "Template", (RenderFragment<object>)(context => cell =>
        {
            var item = context as GraduationProcessingListModel;
            cell.OpenElement(69, "button");
            cell.AddAttribute(70, "style", "white-space: nowrap;");
            cell.AddAttribute(71, "title", (string)_loc["VIEW_EVALUATION_DETAILS"]);
            cell.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item!.Id)));
            cell.AddAttribute(73, "class", "btn btn-link");
            cell.AddContent(74, item!.Name);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        // Each call consumes five sequence numbers, from sequence to sequence plus 4, so the
        // starts are spaced six apart: 76 uses 76 to 80 and the next call begins at 82.
        AddCheckBoxFilterColumn(builder, 76, "120px", "EvaluationStatusName", "STATUS");
        AddCheckBoxFilterColumn(builder, 82, "120px", "ProgramNames", "PROGRAMS");
        AddCheckBoxFilterColumn(builder, 88, "120px", "StatusNames", "STATUSES");
        AddCheckBoxFilterColumn(builder, 94, "120px", "CampusNames", "CAMPUSES");
        AddCheckBoxFilterColumn(builder, 100, "120px", "StudentGroupName", "STUDENT_GROUP");

        builder.OpenComponent<GridColumn>(106);
        builder.AddComponentParameter(107, "Width", "200px");
        builder.AddComponentParameter(108, "Field", "EvaluationDate");
        builder.AddComponentParameter(109, "Title", (string)_loc["DATE_STARTED"]);
        // Only the display is formatted through ToLocalDateTimeString; Field stays EvaluationDate,
        // so sorting and filtering work on the date value itself.
        builder.AddAttribute(110, "Template", (RenderFragment<object>)(context => cell =>
        {
            var item = context as GraduationProcessingListModel;
            cell.OpenElement(111, "span");
            cell.AddContent(112, item!.EvaluationDate.ToLocalDateTimeString());
            cell.CloseElement();
        }));
        builder.CloseComponent();

        AddCheckBoxFilterColumn(builder, 114, "200px", "StartedByPersonName", "STARTED_BY");
    }

    /// <summary>
    /// Adds a plain bound column with a checkbox-list filter menu, taking its header text from the
    /// localizer by titleKey.
    /// </summary>
    private void AddCheckBoxFilterColumn(RenderTreeBuilder builder, int sequence, string width, string field, string titleKey)
    {
        builder.OpenComponent<GridColumn>(sequence);
        builder.AddComponentParameter(sequence + 1, "Width", width);
        // The cast to the nullable enum matches the parameter's declared type, so the value is
        // accepted by parameter assignment.
        builder.AddComponentParameter(sequence + 2, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(sequence + 3, "Field", field);
        builder.AddComponentParameter(sequence + 4, "Title", (string)_loc[titleKey]);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await RefreshList();
    }

    private async Task HandleRefreshClick()
    {
        await RefreshList();
    }

    /// <summary>
    /// Loads the lookup lists first, then the batches, and turns each batch's id lists into display
    /// strings. For example, ProgramIds [2, 5] with programs 2 "Art" and 5 "Math" gives "Art,
    /// Math". Names follow the lookup list's order, not the id order. Ids with no match are
    /// dropped, and an empty id list gives an empty string.
    /// </summary>
    private async Task RefreshList()
    {
        var programs = await _programService.GetListAsync();
        // Keeps statuses whose StatusTypeId is above 34 and is neither
        // Constants.InactiveStatusTypeId nor 90, sorted by name. Status ids outside this set never
        // appear in StatusNames.
        var statuses = (await _statusService.GetListAsync()).Where(w => w.StatusTypeId is > 34 and not (Constants.InactiveStatusTypeId or 90)).OrderBy(o => o.Name).ToList();
        var campuses = await _campusService.GetListAsync();

        // When called from the refresh button, the EventCallback re-renders after this awaited
        // method finishes, so the grid receives the new list with its name columns already filled.
        _data = await _graduationProcessingService.GetListAsync();

        foreach (var item in _data)
        {
            item.ProgramNames = string.Join(", ", programs.Where(w => item.ProgramIds.Contains(w.Id)).Select(s => s.Name));
            item.StatusNames = string.Join(", ", statuses.Where(w => item.StatusIds.Contains(w.Id)).Select(s => s.Name));
            item.CampusNames = string.Join(", ", campuses.Where(w => item.CampusIds.Contains(w.Id)).Select(s => s.Name));
        }
    }

    private void HandleNewBatchClick()
    {
        _newBatchClicked = true;
        // Client-side navigation to the new-batch route that adds a history entry, without forcing
        // a full page load.
        _navigationManager.NavigateTo($"/academics/graduationprocessing/new", false, false);
        _newBatchClicked = false;
    }

    private void HandleNameClick(int id)
    {
        // Opens the detail route for the clicked batch's Id and adds a history entry, so the
        // browser's back button returns to this list.
        _navigationManager.NavigateTo($"/academics/graduationprocessing/{id}", false, false);
    }

    private async Task HandleGridStateInit(GridStateEventArgs<GraduationProcessingListModel> args)
    {
        // Passes the grid's state arguments to the settings component, which applies its default
        // view to them.
        await graduationProcessingGridSettings!.OpenDefaultView(args);
    }
}
