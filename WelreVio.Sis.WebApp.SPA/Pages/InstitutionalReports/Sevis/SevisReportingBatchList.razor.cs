/*
 * Shows SEVIS reporting batches in a sortable, filterable Telerik grid inside a tabbed card,
 * building the render tree by hand instead of from markup. OnInitializedAsync calls RefreshList,
 * which fetches the batch list from the "CommunicationsAPI" client into Data. The shared cts field
 * marks a refresh in flight; while it is set, the grid toolbar shows only the New Batch button.
 * The export and cancel buttons send a status change for the selected batch with a PUT and then
 * reload the list. Changing tabs, or clicking New Batch, cancels any pending refresh and navigates
 * to a sibling route.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.InstitutionalReports.Sevis;


/// <summary>
/// Code behind for the SevisReportingBatchList page
/// </summary>
[Route("/instreports/sevis/batches")]
public class SevisReportingBatchList : ComponentBase
{
    [CascadingParameter] public NotificationComponent notifier { get; set; }

    [Inject] private NavigationManager navigationManager { get; set; }

    [Inject] private IUsersService _userService { get; set; }

    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

    [Inject] IJSRuntime _jsRuntime { get; set; }

    [Inject] private IUserProfileService userProfileService { get; set; }

    [Inject] private IInstitutionsService institutionService { get; set; }

    /// <summary>
    /// Stays null until the first successful GET in RefreshList, and is replaced wholesale on each
    /// later success.
    /// </summary>
    private List<SevisBatchModel> Data { get; set; }

    /// <summary>
    /// Expression-bodied, so each read builds a new list; the null entry gives the Telerik pager
    /// its "All" choice alongside the fixed sizes.
    /// </summary>
    private List<int?> _gridPageSizes => new() { 15, 30, 50, 100, null };

    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Written back by the grid's SelectedItemsChanged callback; with single selection mode it
    /// holds at most one batch, which the cancel and export handlers read.
    /// </summary>
    IEnumerable<SevisBatchModel> selectedBatches { get; set; } = new List<SevisBatchModel>();

    /// <summary>
    /// Starts at 15 to match the first pager choice, and is kept in sync through PageSizeChanged so
    /// the grid keeps the user's size across re-renders.
    /// </summary>
    int pageSize { get; set; } = 15;

    /// <summary>
    /// Sequence numbers must stay fixed for each source position so Blazor can diff renders, so
    /// they are literals, not computed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(6, "span");
                header.AddAttribute(7, "class", "h5");
                header.AddContent(8, _loc["STUDENT_AND_EXCHANGE_VISITOR_INFORMATION_SYSTEM_SEVIS_REPORTING"].Value);
                header.CloseElement();
                header.OpenComponent<CardTitle>(10);
                header.AddAttribute(11, "ChildContent", (RenderFragment)(title =>
                {
                    title.OpenElement(12, "span");
                    title.AddContent(13, _loc["SEVIS_REPORTS_AND_PROCESSING"].Value);
                    title.CloseElement();
                }));
                header.CloseComponent();
            }));
            card.CloseComponent();

            card.OpenComponent<CardBody>(15);
            card.AddAttribute(16, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<TelerikTabStrip>(17);
                body.AddComponentParameter(18, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, HandleTabIndexChange));
                body.AddAttribute(19, "ChildContent", (RenderFragment)(tabs =>
                {
                    tabs.OpenComponent<TabStripTab>(20);
                    tabs.AddComponentParameter(21, "Title", _loc["CURRENT_BATCHES"].Value);
                    tabs.AddAttribute(22, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenElement(23, "div");
                        // Gives the wrapper a viewport-based size, because the grid inside sets
                        // Height and Width to 100% and would otherwise have no box to fill.
                        tab.AddAttribute(24, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");
                        BuildBatchGrid(tab);
                        tab.CloseElement();
                    }));
                    tabs.CloseComponent();

                    // The numbers jump past the 25–140 range that BuildBatchGrid uses for content
                    // nested in the first tab, so every sequence number in the tree stays
                    // distinct.
                    tabs.OpenComponent<TabStripTab>(142);
                    tabs.AddComponentParameter(143, "Title", _loc["NEW_BATCH"].Value);
                    tabs.CloseComponent();

                    tabs.OpenComponent<TabStripTab>(145);
                    tabs.AddComponentParameter(146, "Title", _loc["HISTORY"].Value);
                    tabs.CloseComponent();
                }));
                body.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        // Emitted after the card as raw markup, so the style block is re-rendered with the page
        // rather than kept in a separate stylesheet.
        builder.AddMarkupContent(148, "<style>\n    .fixed-font-report {\n        font-family: Courier;\n        font-size: 12pt;\n    }\n</style>");
    }

    /// <summary>
    /// Writes the grid into the builder given by the first tab; Data, selectedBatches and pageSize
    /// are read at render time, so any change to them shows on the next render.
    /// </summary>
    private void BuildBatchGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<SevisBatchModel>>(25);
        builder.AddComponentParameter(26, "Data", Data);
        builder.AddComponentParameter(27, "Pageable", true);
        builder.AddComponentParameter(28, "Sortable", true);
        builder.AddComponentParameter(29, "Height", "100%");
        builder.AddComponentParameter(30, "Width", "100%");
        builder.AddComponentParameter(31, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(32, "Resizable", true);
        builder.AddComponentParameter(33, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(34, "Reorderable", true);
        builder.AddComponentParameter(35, "Navigable", true);
        builder.AddComponentParameter(36, "SelectedItems", selectedBatches);
        // The lambda only stores the new selection; the component re-renders after the callback,
        // so the grid and the handlers see the same list.
        builder.AddComponentParameter(37, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<SevisBatchModel>>(this, value => { selectedBatches = value; }));
        builder.AddComponentParameter(38, "PageSize", pageSize);
        builder.AddComponentParameter(39, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => { pageSize = value; }));

        builder.AddAttribute(40, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridPagerSettings>(41);
            settings.AddComponentParameter(42, "InputType", PagerInputType.Input);
            settings.AddComponentParameter(43, "PageSizes", _gridPageSizes);
            settings.CloseComponent();
        }));

        builder.AddAttribute(44, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(45);
            export.AddComponentParameter(46, "FileName", "sevisreport-export");
            // AllPages exports every row in Data, not just the page on screen.
            export.AddComponentParameter(47, "AllPages", true);
            export.CloseComponent();
        }));

        builder.AddAttribute(48, "GridToolBarTemplate", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<GridCommandButton>(49);
            toolbar.AddComponentParameter(50, "Icon", FontIcon.Plus);
            toolbar.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleNewBatchClick));
            toolbar.AddAttribute(52, "ChildContent", (RenderFragment)(content => content.AddContent(53, _loc["NEW_BATCH"].Value)));
            toolbar.CloseComponent();
            toolbar.AddMarkupContent(55, "<span>&nbsp;  </span>");

            // cts is non-null only while RefreshList is awaiting, so during a load the toolbar
            // shows only New Batch and the export, cancel, search and refresh controls come back
            // once it finishes.
            if (cts == null)
            {
                toolbar.OpenComponent<TelerikButton>(56);
                toolbar.AddComponentParameter(57, "Icon", FontIcon.Check);
                toolbar.AddComponentParameter(58, "Title", _loc["COMPLETE_AND_EXPORT_THIS_BATCH"].Value);
                toolbar.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePostBatchClick));
                toolbar.AddAttribute(60, "ChildContent", (RenderFragment)(content => content.AddContent(61, _loc["EXPORT_BATCH"].Value)));
                toolbar.CloseComponent();

                toolbar.OpenComponent<TelerikButton>(63);
                toolbar.AddComponentParameter(64, "Icon", FontIcon.Cancel);
                toolbar.AddComponentParameter(65, "Title", _loc["CANCEL_THIS_BATCH"].Value);
                toolbar.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelBatchClick));
                toolbar.AddAttribute(67, "ChildContent", (RenderFragment)(content => content.AddContent(68, _loc["CANCEL_BATCH"].Value)));
                toolbar.CloseComponent();

                // The toolbar spacer pushes the Excel export, search box and refresh button to the
                // far side of the toolbar.
                toolbar.AddMarkupContent(69, "\n<span class=\"k-toolbar-spacer\"></span>\n");

                toolbar.OpenComponent<GridCommandButton>(70);
                toolbar.AddComponentParameter(71, "Command", "ExcelExport");
                toolbar.AddAttribute(72, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(73, "i");
                    content.AddAttribute(74, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    content.AddAttribute(75, "style", "color: green;");
                    content.AddAttribute(76, "class", "far fa-file-excel");
                    content.CloseElement();
                }));
                toolbar.CloseComponent();

                toolbar.OpenComponent<GridSearchBox>(78);
                // The search box waits 200 ms after the last keystroke before filtering the grid.
                toolbar.AddComponentParameter(79, "DebounceDelay", 200);
                toolbar.CloseComponent();

                toolbar.OpenComponent<GridCommandButton>(81);
                toolbar.AddComponentParameter(82, "Title", _loc["REFRESH"].Value);
                // RefreshList takes no arguments; the factory overload for a parameterless
                // Func<Task> drops the GridCommandEventArgs.
                toolbar.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshList));
                toolbar.AddAttribute(84, "ChildContent", (RenderFragment)(content =>
                    content.AddMarkupContent(85, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
                toolbar.CloseComponent();
            }
        }));

        builder.AddAttribute(86, "GridColumns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridColumn>(87);
            columns.AddComponentParameter(88, "Field", "TransactionNumber");
            columns.AddComponentParameter(89, "Title", _loc["TRANSACTION_NUMBER"].Value);
            // Each column template gets the row as object and casts it back to SevisBatchModel to
            // reach typed fields.
            columns.AddAttribute(90, "Template", (RenderFragment<object>)(context => cell =>
            {
                SevisBatchModel item = context as SevisBatchModel;
                cell.OpenElement(91, "span");
                cell.OpenElement(92, "button");
                // The lambda captures this row's item, so each button opens the detail page for
                // its own batch Id.
                cell.AddAttribute(93, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowBatchDetail(item.Id)));
                cell.AddAttribute(94, "style", "cursor: pointer; white-space: nowrap;");
                cell.AddAttribute(95, "class", "btn btn-link");
                cell.AddContent(96, item.TransactionNumber);
                cell.CloseElement();
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(98);
            columns.AddComponentParameter(99, "Field", "FileName");
            columns.AddComponentParameter(100, "Title", _loc["FILE_NAME"].Value);
            columns.AddAttribute(101, "Template", (RenderFragment<object>)(context => cell =>
            {
                SevisBatchModel item = context as SevisBatchModel;
                cell.OpenElement(102, "span");
                cell.OpenElement(103, "a");
                // The link points straight at the stored file location, so the download happens
                // outside this component.
                cell.AddAttribute(104, "href", item.FileStorageLocation);
                cell.AddAttribute(105, "title", _loc["CLICK_TO_DOWNLOAD"].Value);
                cell.AddAttribute(106, "style", "cursor: pointer; white-space: nowrap;");
                cell.AddAttribute(107, "class", "btn btn-link");
                cell.AddContent(108, item.FileName);
                cell.CloseElement();
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(110);
            columns.AddComponentParameter(111, "Field", "DateExported");
            columns.AddComponentParameter(112, "Title", _loc["DATE_EXPORTED"].Value);
            columns.AddAttribute(113, "Template", (RenderFragment<object>)(context => cell =>
            {
                SevisBatchModel item = context as SevisBatchModel;
                cell.OpenElement(114, "span");
                cell.AddAttribute(115, "style", "white-space: nowrap;");
                cell.AddContent(116, item.DateExported.ToLocalDateTimeString());
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(118);
            columns.AddComponentParameter(119, "Field", "DateImported");
            columns.AddComponentParameter(120, "Title", _loc["DATE_IMPORTED"].Value);
            columns.AddAttribute(121, "Template", (RenderFragment<object>)(context => cell =>
            {
                SevisBatchModel item = context as SevisBatchModel;
                cell.OpenElement(122, "span");
                cell.AddAttribute(123, "style", "white-space: nowrap;");
                cell.AddContent(124, item.DateImported.ToLocalDateTimeString());
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(126);
            // Status, StatusName, ResultCode and ResultMessage have no template and show their raw
            // field values.
            columns.AddComponentParameter(127, "Field", "Status");
            columns.AddComponentParameter(128, "Title", _loc["STATUS_CODE"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(130);
            columns.AddComponentParameter(131, "Field", "StatusName");
            columns.AddComponentParameter(132, "Title", _loc["STATUS_NAME"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(134);
            columns.AddComponentParameter(135, "Field", "ResultCode");
            columns.AddComponentParameter(136, "Title", _loc["RESULT_CODE"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(138);
            columns.AddComponentParameter(139, "Field", "ResultMessage");
            columns.AddComponentParameter(140, "Title", _loc["RESULT_MESSAGE"].Value);
            columns.CloseComponent();
        }));

        builder.CloseComponent();
    }

    /// <summary>
    /// The first render happens while RefreshList is awaiting, so the grid first appears with null
    /// Data and a reduced toolbar.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _httpClientFactory.CreateClient("CommunicationsAPI");

        await RefreshList();
    }

    /// <summary>
    /// Cancels a pending refresh before leaving, so the GET does not keep running for a page that
    /// is being navigated away from. Index 0 navigates to this page's own route; any index other
    /// than 0, 1 or 2 only cancels.
    /// </summary>
    private void HandleTabIndexChange(int index)
    {
        if(cts != null) { cts.Cancel(); }
        switch(index)
        {
            case 0:
                navigationManager.NavigateTo($"/instreports/sevis/batches");
                break;
            case 1:
                navigationManager.NavigateTo($"/instreports/sevis/new");
                break;
            case 2:
                navigationManager.NavigateTo($"/instreports/sevis/history");
                break;
        }
    }

    /// <summary>
    /// Shared by RefreshList, HandleTabIndexChange, HandleCancelProcessClick and the toolbar render
    /// check; null means no load is in progress.
    /// </summary>
    CancellationTokenSource? cts = null;

    /// <summary>
    /// Cancels any earlier load so that only the newest request can finish. Example: refresh A
    /// starts, then refresh B cancels A and takes over cts. A's GET throws
    /// OperationCanceledException, which is caught, and A then sees cts is B's source and leaves it
    /// alone. B later clears cts itself.
    /// </summary>
    async Task RefreshList()
    {
        if(cts != null)
        {
            cts.Cancel();
        }
        CancellationTokenSource source = new CancellationTokenSource();
        cts = source;

        try
        {
            // Only the GET uses the token; once headers arrive, reading the body below cannot be
            // cancelled.
            HttpResponseMessage? getResponse = await _httpClientFactory.CreateClient("CommunicationsAPI").GetAsync($"SevisReports/Batches", source.Token);

            // Any status other than 200 leaves Data as it was, so the grid keeps showing the last
            // loaded list.
            if (getResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                Data = await getResponse.Content.ReadFromJsonAsync<List<SevisBatchModel>>();
            }
        }
        catch (OperationCanceledException) { }
        catch (HttpRequestException) { }

        // Clears cts only if no newer refresh has replaced it, so a cancelled older call cannot
        // hide the toolbar state of a newer one.
        if (cts == source) { cts = null; }
    }

    /// <summary>
    /// Reuses the tab handler with index 1, so it also cancels a pending refresh before going to
    /// the new-batch route.
    /// </summary>
    void HandleNewBatchClick()
    {
        HandleTabIndexChange(1);
    }

    void ShowBatchDetail(int batchId)
    {
        navigationManager.NavigateTo($"/instreports/sevis/batches/{batchId}");
    }

    /// <summary>
    /// Does nothing when no row is selected. Otherwise it sends status "X" for the selected batch,
    /// then reloads the list whatever the PUT returns.
    /// </summary>
    async Task HandleCancelBatchClick()
    {
        if (!selectedBatches.Any())
            return;

        // Single selection mode means First() is the one selected batch.
        int batchId = selectedBatches.First().Id;

        await _httpClientFactory.CreateClient("CommunicationsAPI").PutAsJsonAsync("SevisReports/Batches", new { id = batchId, status = "X" });

        await RefreshList();
    }

    /// <summary>
    /// Same flow as HandleCancelBatchClick, but it sends status "E", the code tied to the
    /// complete-and-export button.
    /// </summary>
    async Task HandlePostBatchClick()
    {
        if (!selectedBatches.Any())
            return;

        int batchId = selectedBatches.First().Id;

        await _httpClientFactory.CreateClient("CommunicationsAPI").PutAsJsonAsync("SevisReports/Batches", new { id = batchId, status = "E" });

        await RefreshList();
    }

    /// <summary>
    /// Expects a refresh in flight, since it dereferences cts directly. Clearing cts here lets the
    /// full toolbar render again without waiting for RefreshList to finish.
    /// </summary>
    void HandleCancelProcessClick()
    {
        cts.Cancel();
        cts = null;
    }
}
