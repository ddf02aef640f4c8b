/*
 * Blazor page at /studentaccounts/batchpaymentplan that builds its markup by hand in
 * BuildRenderTree: a Telerik card holding a two-tab strip, where each tab is a grid of batch
 * payment plan summaries. Open batches load when the page initializes, and closed (history)
 * batches load only when the second tab is selected. The refresh button reloads whichever tab
 * activeTabIndex marks as active. Both tabs share BuildTab, and a flag adds the new-batch button
 * and the Type and Date Posted columns to the open tab only. Clicking a batch number or name
 * navigates to that batch's page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.StudentAccounts.Components.BatchPaymentPlan;

[Route("/studentaccounts/batchpaymentplan")]
public class BatchPaymentPlanProcess : ComponentBase
{
    [CascadingParameter]
    public NotificationComponent? notifier { get; set; }
    [CascadingParameter]
    bool isReadonly { get; set; }

    /// <summary>
    /// 0 is the open-batches tab and 1 is history; HandleTabIndexChanged writes it and
    /// HandleRefreshClick reads it.
    /// </summary>
    int activeTabIndex { get; set; }
    bool pageable { get; set; }
    /// <summary>
    /// Starts at 15, the first entry of _gridPageSizes.
    /// </summary>
    int pageSize { get; set; } = 15;

    /// <summary>
    /// Expression-bodied, so every read builds a new list for the pager settings.
    /// </summary>
    List<int?> _gridPageSizes => new() { 15, 30, 50, 100, null };

    /// <summary>
    /// Null until OnInitializedAsync has awaited the open-batch fetch.
    /// </summary>
    List<BatchPaymentPlanSummaryModel> Data { get; set; }
    /// <summary>
    /// Stays null until the history tab is selected, or refresh is clicked while it is active.
    /// </summary>
    List<BatchPaymentPlanSummaryModel> HistoryData { get; set; }

    [Inject]
    IPaymentPlanBatchesService _paymentPlanBatchService { get; set; } = null!;
    [Inject]
    NavigationManager _navigationManager { get; set; } = null!;
    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    /// <summary>
    /// Each nested fragment gets its own RenderTreeBuilder. Sequence numbers are fixed literals per
    /// call site so the renderer can diff frames between renders.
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
                header.AddAttribute(7, "class", "h6");
                header.AddContent(8, _loc["BATCH_POST_STUDENT_PAYMENT_PLANS"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(9);
            card.AddAttribute(10, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<TelerikTabStrip>(11);
                // Manual two-way binding: the callback stores the new index, and creating it with
                // this makes the component re-render after the handler finishes.
                body.AddComponentParameter(12, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, HandleTabIndexChanged));
                body.AddComponentParameter(13, "ActiveTabIndex", activeTabIndex);
                body.AddAttribute(14, "ChildContent", (RenderFragment)(tabs =>
                {
                    // Both BuildTab calls emit the same sequence numbers 0 to 21, so each is
                    // wrapped in its own region to keep the two tabs' frames distinct when
                    // diffing.
                    tabs.OpenRegion(15);
                    BuildTab(tabs, _loc["OPEN_BATCHES"].Value, Data, true);
                    tabs.CloseRegion();
                    tabs.OpenRegion(16);
                    BuildTab(tabs, _loc["HISTORY"].Value, HistoryData, false);
                    tabs.CloseRegion();
                }));
                body.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// isOpenBatches is captured by the toolbar and column lambdas, so the two tabs differ only in
    /// those fragments, their title and their data list.
    /// </summary>
    void BuildTab(RenderTreeBuilder builder, string title, List<BatchPaymentPlanSummaryModel> data, bool isOpenBatches)
    {
        builder.OpenComponent<TabStripTab>(0);
        builder.AddComponentParameter(1, "Title", title);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(tab =>
        {
            tab.OpenElement(3, "div");
            // Sized against the viewport, minus 23rem, so the grid's 100% height and width have a
            // definite box to fill.
            tab.AddAttribute(4, "style", "width: calc(100vw - 23rem); height: calc(100vh - 23rem);");
            tab.OpenComponent<TelerikGrid<BatchPaymentPlanSummaryModel>>(5);
            tab.AddComponentParameter(6, "Pageable", pageable);
            tab.AddComponentParameter(7, "PageSize", pageSize);
            tab.AddComponentParameter(8, "Sortable", true);
            tab.AddComponentParameter(9, "Resizable", true);
            tab.AddComponentParameter(10, "Reorderable", true);
            tab.AddComponentParameter(11, "SelectionMode", GridSelectionMode.Single);
            tab.AddComponentParameter(12, "FilterMode", GridFilterMode.FilterMenu);
            tab.AddComponentParameter(13, "Navigable", true);
            tab.AddComponentParameter(14, "ScrollMode", GridScrollMode.Scrollable);
            tab.AddComponentParameter(15, "Height", "100%");
            tab.AddComponentParameter(16, "Width", "100%");
            tab.AddComponentParameter(17, "Data", data);
            // The settings and export fragments are identical for both tabs; the method groups are
            // cast to RenderFragment.
            tab.AddAttribute(18, "GridSettings", (RenderFragment)BuildGridSettings);
            tab.AddAttribute(19, "GridExport", (RenderFragment)BuildGridExport);
            tab.AddAttribute(20, "GridToolBarTemplate", (RenderFragment)(toolbar => BuildToolBar(toolbar, isOpenBatches)));
            tab.AddAttribute(21, "GridColumns", (RenderFragment)(columns => BuildColumns(columns, isOpenBatches)));
            tab.CloseComponent();
            tab.CloseElement();
        }));
        builder.CloseComponent();
    }

    void BuildGridSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridPagerSettings>(0);
        builder.AddComponentParameter(1, "InputType", PagerInputType.Input);
        builder.AddComponentParameter(2, "PageSizes", _gridPageSizes);
        builder.CloseComponent();
    }

    void BuildGridExport(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridExcelExport>(0);
        builder.AddComponentParameter(1, "FileName", "batch-payments-export");
        // AllPages makes the Excel export include every row, not just the visible page.
        builder.AddComponentParameter(2, "AllPages", true);
        builder.CloseComponent();
    }

    void BuildToolBar(RenderTreeBuilder builder, bool showNewBatch)
    {
        // The button appears only on the open tab when not read-only. Skipping it leaves a gap in
        // the sequence numbers, which is allowed.
        if (showNewBatch && !isReadonly)
        {
            builder.OpenComponent<GridCommandButton>(0);
            builder.AddComponentParameter(1, "Icon", FontIcon.Plus);
            builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleNewBatchClick));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(4, _loc["NEW_BATCH"].Value)));
            builder.CloseComponent();
        }
        // The spacer pushes the export, search and refresh controls to the right end of the
        // toolbar.
        builder.AddMarkupContent(5, "<span class=\"k-toolbar-spacer\"></span>");
        builder.OpenComponent<GridCommandButton>(6);
        // The built-in ExcelExport command uses the GridExcelExport settings supplied through
        // GridExport.
        builder.AddComponentParameter(7, "Command", "ExcelExport");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(9, "i");
            content.AddAttribute(10, "title", _loc["EXPORT_TO_EXCEL"].Value);
            content.AddAttribute(11, "style", "color: green;");
            content.AddAttribute(12, "class", "far fa-file-excel");
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.OpenComponent<GridSearchBox>(13);
        // Search waits 200 ms after the last keystroke before filtering.
        builder.AddComponentParameter(14, "DebounceDelay", 200);
        builder.CloseComponent();
        builder.OpenComponent<GridCommandButton>(15);
        builder.AddComponentParameter(16, "Title", _loc["REFRESH"].Value);
        // OnClick with no Command, so the grid does nothing itself and HandleRefreshClick decides
        // what to reload.
        builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(19, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
        builder.CloseComponent();
    }

    void BuildColumns(RenderTreeBuilder builder, bool isOpenBatches)
    {
        // The Id is zero-padded to six digits, so 42 shows as 000042. Longer ids print in full.
        AddColumn(builder, 0, "100px", "Id", _loc["BATCH_NUMBER"].Value, BatchLinkTemplate(item => item.Id.ToString("000000")));
        AddColumn(builder, 1, "250px", "Name", _loc["BATCH_NAME"].Value, BatchLinkTemplate(item => item.Name));
        // Type and Date Posted appear only on the open tab. Columns keep fixed sequences 0 to 5,
        // and AddColumn's regions keep the skipped ones from shifting the others.
        if (isOpenBatches)
        {
            // The stored Type string is used as a localization key.
            AddColumn(builder, 2, null, "Type", _loc["TYPE"].Value, TextTemplate(e => _loc[e.Type].Value));
        }
        AddColumn(builder, 3, null, "DateAdded", _loc["DATE"].Value, TextTemplate(e => e.DateAdded.ToLocalDateTimeString()));
        if (isOpenBatches)
        {
            AddColumn(builder, 4, null, "LastPostedDate", _loc["DATE_POSTED"].Value, TextTemplate(e => e.LastPostedDate.ToLocalDateTimeString()));
        }
        AddColumn(builder, 5, null, "Status", _loc["STATUS"].Value, TextTemplate(e => e.Status.ToString()));
    }

    /// <summary>
    /// Each column sits in a region keyed by sequence, because every column reuses inner sequence
    /// numbers 0 to 4.
    /// </summary>
    static void AddColumn(RenderTreeBuilder builder, int sequence, string? width, string field, string title, RenderFragment<object> template)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        if (width != null)
        {
            builder.AddComponentParameter(1, "Width", width);
        }
        builder.AddComponentParameter(2, "Field", field);
        builder.AddComponentParameter(3, "Title", title);
        builder.AddAttribute(4, "Template", template);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Returns a cell template: the grid passes the row as an object, which is cast back to the
    /// model. The cell shows text(item) as a link-styled button that opens that row's batch.
    /// </summary>
    RenderFragment<object> BatchLinkTemplate(Func<BatchPaymentPlanSummaryModel, string> text) => context => cell =>
    {
        var item = context as BatchPaymentPlanSummaryModel;
        cell.OpenElement(0, "span");
        cell.OpenElement(1, "button");
        cell.AddAttribute(2, "style", "white-space: nowrap; cursor: pointer;");
        // The lambda captures this row's item, so each button navigates to its own Id.
        cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => HandleEditBatchClick(item.Id)));
        cell.AddAttribute(4, "class", "btn btn-link");
        cell.AddContent(5, text(item));
        cell.CloseElement();
        cell.CloseElement();
    };

    static RenderFragment<object> TextTemplate(Func<BatchPaymentPlanSummaryModel, string> text) => context => cell =>
    {
        var e = context as BatchPaymentPlanSummaryModel;
        cell.OpenElement(0, "span");
        cell.AddContent(1, text(e));
        cell.CloseElement();
    };

    /// <summary>
    /// Only the open list is fetched here; history waits for its tab.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RefreshData();
    }

    async Task RefreshData()
    {
        // The service result is materialized into a list for the grid's Data parameter.
        Data = (await _paymentPlanBatchService.GetOpenBatchSummariesAsync()).ToList();
    }

    async Task RefreshHistoryData()
    {
        HistoryData = (await _paymentPlanBatchService.GetClosedBatchSummariesAsync()).ToList();
    }

    /// <summary>
    /// History is re-fetched every time tab 1 is selected. Switching back to tab 0 only records the
    /// index and does not reload.
    /// </summary>
    async Task HandleTabIndexChanged(int tabId)
    {
        activeTabIndex = tabId;

        if (tabId == 1)
        {
            await RefreshHistoryData();
        }
    }

    void HandleNewBatchClick()
    {
        _navigationManager.NavigateTo("/studentaccounts/batchpaymentplan/new");
    }

    void HandleEditBatchClick(int id)
    {
        _navigationManager.NavigateTo($"/studentaccounts/batchpaymentplan/{id}");
    }

    /// <summary>
    /// Any index other than 0 reloads history.
    /// </summary>
    async Task HandleRefreshClick()
    {
        if (activeTabIndex == 0)
        {
            await RefreshData();
        }
        else
        {
            await RefreshHistoryData();
        }
    }
}
