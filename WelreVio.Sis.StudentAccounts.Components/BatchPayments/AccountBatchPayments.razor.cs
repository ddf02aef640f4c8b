/*
 * Renders a routable Blazor page listing student payment batches in a Telerik card with two tabs,
 * open batches and history, built by hand in BuildRenderTree instead of Razor markup. Open batches
 * load once when the component initializes, while closed batches load only when the history tab is
 * selected, so HistoryData stays null until then. Both tabs share one grid builder and one column
 * builder and differ only in their data and whether the new-batch button appears. Clicking a batch
 * number or name, or the new-batch button, navigates to a detail route, and the refresh button
 * reloads whichever tab is active.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Extensions;
using System.Linq;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.StudentAccounts.Components.BatchPayments;

[Route("/studentaccounts/transactions/batchpayment")]
public class AccountBatchPayments : ComponentBase
{
    [CascadingParameter]
    public NotificationComponent? notifier { get; set; }

    /// <summary>
    /// Supplied by an ancestor's cascading value; when none is supplied it stays false and the
    /// new-batch button is shown on the open tab.
    /// </summary>
    [CascadingParameter]
    private bool isReadonly { get; set; }

    [Inject]
    private IPaymentBatchesService _paymentBatchService { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// 0 is the open-batches tab and 1 is history; HandleTabIndexChanged keeps this in sync and
    /// HandleRefreshClick reads it to decide which list to reload.
    /// </summary>
    private int activeTabIndex { get; set; } = 0;

    private int pageSize { get; set; } = 15;

    /// <summary>
    /// Passed to both grids together with pageSize, so the two tabs always share the same paging
    /// setup.
    /// </summary>
    private bool pageable { get; set; }

    /// <summary>
    /// Choices for the pager's page-size dropdown; the null entry is the grid's all-rows option.
    /// The expression body builds a fresh list on every read, so each render hands the pager a new
    /// instance.
    /// </summary>
    private List<int?> _gridPageSizes => new List<int?>()
    {
        { 15 },
        { 30 },
        { 50 },
        { 100 },
        { null },
    };

    /// <summary>
    /// Rows for the open tab, loaded in OnInitializedAsync and replaced wholesale by RefreshData.
    /// </summary>
    private List<BatchPaymentSummaryModel> Data { get; set; }
    /// <summary>
    /// Rows for the history tab; null until the user first opens that tab or refreshes while on it.
    /// </summary>
    private List<BatchPaymentSummaryModel> HistoryData { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers restart at 0 inside each RenderFragment lambda because each fragment is
        // its own frame scope; they must stay constant literals so the renderer can diff frames
        // between renders.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(0);
            card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(0, "span");
                header.AddAttribute(1, "class", "h6");
                header.AddContent(2, _loc["BATCH_POST_STUDENT_PAYMENTS"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(2);
            card.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<TelerikTabStrip>(0);
                // Together with ActiveTabIndex this forms a manual two-way binding; without the
                // callback, activeTabIndex would stay at 0 and refresh would always reload open
                // batches.
                body.AddAttribute(1, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, HandleTabIndexChanged));
                body.AddAttribute(2, "ActiveTabIndex", activeTabIndex);
                body.AddAttribute(3, "ChildContent", (RenderFragment)(tabs =>
                {
                    tabs.OpenComponent<TabStripTab>(0);
                    tabs.AddAttribute(1, "Title", _loc["OPEN_BATCHES"].Value);
                    // Data is read when the fragment runs, not when it is created, so a list
                    // assigned by RefreshData shows on the next render.
                    tabs.AddAttribute(2, "ChildContent", (RenderFragment)(tab => RenderBatchGrid(tab, Data, true)));
                    tabs.CloseComponent();
                    tabs.OpenComponent<TabStripTab>(3);
                    tabs.AddAttribute(4, "Title", _loc["HISTORY"].Value);
                    // Until the history tab is first selected, this passes a null list to the
                    // grid.
                    tabs.AddAttribute(5, "ChildContent", (RenderFragment)(tab => RenderBatchGrid(tab, HistoryData, false)));
                    tabs.CloseComponent();
                }));
                body.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderBatchGrid(RenderTreeBuilder builder, List<BatchPaymentSummaryModel> gridData, bool showNewBatch)
    {
        builder.OpenElement(0, "div");
        // Fixed viewport-relative size so the grid's 100% height and width fill a bounded box and
        // scroll inside it instead of growing the page.
        builder.AddAttribute(1, "style", "width: calc(100vw - 23rem); height: calc(100vh - 23rem);");
        builder.OpenComponent<TelerikGrid<BatchPaymentSummaryModel>>(2);
        builder.AddAttribute(3, "Pageable", pageable);
        builder.AddAttribute(4, "PageSize", pageSize);
        builder.AddAttribute(5, "Sortable", true);
        builder.AddAttribute(6, "Resizable", true);
        builder.AddAttribute(7, "Reorderable", true);
        builder.AddAttribute(8, "SelectionMode", GridSelectionMode.Single);
        builder.AddAttribute(9, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(10, "ShowColumnMenu", true);
        builder.AddAttribute(11, "ScrollMode", GridScrollMode.Scrollable);
        builder.AddAttribute(12, "Height", "100%");
        builder.AddAttribute(13, "Width", "100%");
        builder.AddAttribute(14, "Data", gridData);
        builder.AddAttribute(15, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridPagerSettings>(0);
            settings.AddAttribute(1, "InputType", PagerInputType.Input);
            settings.AddAttribute(2, "PageSizes", _gridPageSizes);
            settings.CloseComponent();
        }));
        builder.AddAttribute(16, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(0);
            export.AddAttribute(1, "FileName", "batch-payments-export");
            // Exports every row, not just the current page, when the toolbar's ExcelExport command
            // fires.
            export.AddAttribute(2, "AllPages", true);
            export.CloseComponent();
        }));
        builder.AddAttribute(17, "GridToolBarTemplate", (RenderFragment)(toolbar =>
        {
            // Only the open-batches grid offers a new batch, and only when the cascading readonly
            // flag is false.
            if (showNewBatch && !isReadonly)
            {
                toolbar.OpenComponent<GridCommandButton>(0);
                toolbar.AddAttribute(1, "Icon", FontIcon.Plus);
                // HandleNewBatchClick takes no arguments; the factory's Action overload ignores
                // the GridCommandEventArgs.
                toolbar.AddAttribute(2, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleNewBatchClick));
                toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(button => button.AddContent(0, _loc["NEW_BATCH"].Value)));
                toolbar.CloseComponent();
            }
            // The spacer pushes the export button, search box and refresh button to the right edge
            // of the toolbar.
            toolbar.AddMarkupContent(4, "<span class=\"k-toolbar-spacer\"></span>");
            toolbar.OpenComponent<GridCommandButton>(5);
            // The built-in ExcelExport command drives the GridExcelExport settings configured
            // above, so this button needs no handler of its own.
            toolbar.AddAttribute(6, "Command", "ExcelExport");
            toolbar.AddAttribute(7, "ChildContent", (RenderFragment)(button =>
            {
                button.OpenElement(0, "i");
                button.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
                button.AddAttribute(2, "style", "color: green;");
                button.AddAttribute(3, "class", "far fa-file-excel");
                button.CloseElement();
            }));
            toolbar.CloseComponent();
            toolbar.OpenComponent<GridSearchBox>(8);
            // The search box waits 200 ms after the last keystroke before filtering rows.
            toolbar.AddAttribute(9, "DebounceDelay", 200);
            toolbar.CloseComponent();
            toolbar.OpenComponent<GridCommandButton>(10);
            toolbar.AddAttribute(11, "Title", _loc["REFRESH"].Value);
            // Reloads only the active tab's list; see HandleRefreshClick.
            toolbar.AddAttribute(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            toolbar.AddAttribute(13, "ChildContent", (RenderFragment)(button =>
                button.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            toolbar.CloseComponent();
        }));
        // The method group is cast to RenderFragment, so both grids use the same column set.
        builder.AddAttribute(18, "GridColumns", (RenderFragment)RenderBatchColumns);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderBatchColumns(RenderTreeBuilder columns)
    {
        columns.OpenComponent<GridColumn>(0);
        columns.AddAttribute(1, "Width", "100px");
        columns.AddAttribute(2, "Field", nameof(BatchPaymentSummaryModel.Id));
        columns.AddAttribute(3, "Title", _loc["BATCH_NUMBER"].Value);
        // Telerik passes the row as object, so each template casts it back. Id is zero-padded to
        // six digits, e.g. 42 shows as "000042", while 1234567 shows in full; sorting and
        // filtering still use the numeric Id field.
        columns.AddAttribute(4, "Template", (RenderFragment<object>)(context =>
        {
            var item = context as BatchPaymentSummaryModel;
            return BatchLink(item, item.Id.ToString("000000"));
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(5);
        columns.AddAttribute(6, "Width", "250px");
        columns.AddAttribute(7, "Field", nameof(BatchPaymentSummaryModel.BatchName));
        columns.AddAttribute(8, "Title", _loc["BATCH_NAME"].Value);
        // The name column links to the same batch as the number column, so either one opens the
        // batch.
        columns.AddAttribute(9, "Template", (RenderFragment<object>)(context =>
        {
            var item = context as BatchPaymentSummaryModel;
            return BatchLink(item, item.BatchName);
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(10);
        columns.AddAttribute(11, "Field", nameof(BatchPaymentSummaryModel.DateAdded));
        columns.AddAttribute(12, "Title", _loc["DATE"].Value);
        columns.AddAttribute(13, "Template", (RenderFragment<object>)(context => cell =>
        {
            var e = context as BatchPaymentSummaryModel;
            cell.OpenElement(0, "span");
            // Only the displayed text is formatted; sorting and filtering on this column still
            // work on the raw DateAdded value named in Field.
            cell.AddContent(1, e.DateAdded.ToLocalDateTimeString());
            cell.CloseElement();
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(14);
        columns.AddAttribute(15, "Field", nameof(BatchPaymentSummaryModel.Status));
        columns.AddAttribute(16, "Title", _loc["STATUS"].Value);
        columns.AddAttribute(17, "Template", (RenderFragment<object>)(context => cell =>
        {
            var e = context as BatchPaymentSummaryModel;
            cell.OpenElement(0, "span");
            // Shows the status value's ToString text as it is, without localization.
            cell.AddContent(1, e.Status.ToString());
            cell.CloseElement();
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(18);
        columns.AddAttribute(19, "TextAlign", ColumnTextAlign.Right);
        columns.AddAttribute(20, "Field", nameof(BatchPaymentSummaryModel.TransactionCount));
        columns.AddAttribute(21, "Title", _loc["TRANSACTIONS"].Value);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(22);
        columns.AddAttribute(23, "TextAlign", ColumnTextAlign.Right);
        columns.AddAttribute(24, "Field", nameof(BatchPaymentSummaryModel.TransactionTotal));
        columns.AddAttribute(25, "Title", _loc["BATCH_TOTAL"].Value);
        columns.AddAttribute(26, "Template", (RenderFragment<object>)(context => cell =>
        {
            var e = context as BatchPaymentSummaryModel;
            cell.OpenElement(0, "span");
            // "C" formats with the current culture's currency, e.g. 1234.5 becomes "$1,234.50"
            // under en-US.
            cell.AddContent(1, e.TransactionTotal.ToString("C"));
            cell.CloseElement();
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(27);
        columns.AddAttribute(28, "TextAlign", ColumnTextAlign.Right);
        columns.AddAttribute(29, "Field", nameof(BatchPaymentSummaryModel.ExceptionCount));
        columns.AddAttribute(30, "Title", _loc["EXCEPTIONS"].Value);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(31);
        columns.AddAttribute(32, "Field", nameof(BatchPaymentSummaryModel.Description));
        columns.AddAttribute(33, "Title", _loc["DEFAULT_DESCRIPTION"].Value);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(34);
        columns.AddAttribute(35, "Field", nameof(BatchPaymentSummaryModel.ReferenceNumber));
        columns.AddAttribute(36, "Title", _loc["DEFAULT_REF_NO"].Value);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(37);
        columns.AddAttribute(38, "Field", nameof(BatchPaymentSummaryModel.BankAccountName));
        columns.AddAttribute(39, "Title", _loc["DEFAULT_BANK"].Value);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(40);
        columns.AddAttribute(41, "Field", nameof(BatchPaymentSummaryModel.TermName));
        columns.AddAttribute(42, "Title", _loc["DEFAULT_TERM"].Value);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(43);
        columns.AddAttribute(44, "Field", nameof(BatchPaymentSummaryModel.DefaultAmount));
        columns.AddAttribute(45, "Title", _loc["DEFAULT_AMOUNT"].Value);
        columns.AddAttribute(46, "Template", (RenderFragment<object>)(context => cell =>
        {
            var e = context as BatchPaymentSummaryModel;
            // A batch without a default amount gets an empty cell rather than a zero amount.
            if (e.DefaultAmount.HasValue)
            {
                cell.OpenElement(0, "span");
                cell.AddContent(1, e.DefaultAmount.Value.ToString("C"));
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();
    }

    /// <summary>
    /// Each call returns a fragment that captures its row, so the click handler reads the Id of the
    /// row it was rendered for.
    /// </summary>
    private RenderFragment BatchLink(BatchPaymentSummaryModel item, string text) => link =>
    {
        link.OpenElement(0, "span");
        link.OpenElement(1, "button");
        link.AddAttribute(2, "style", "white-space: nowrap; cursor: pointer;");
        // Creating the callback with this as receiver makes Blazor re-render this component after
        // the handler runs.
        link.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleEditBatchClick(item.Id)));
        link.AddAttribute(4, "class", "btn btn-link");
        link.AddContent(5, text);
        link.CloseElement();
        link.CloseElement();
    };

    /// <summary>
    /// Only open batches load up front; history waits for its tab to keep the first load to one
    /// service call.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RefreshData();
    }

    private async Task RefreshData()
    {
        // ToList materializes the service result so the grid gets a list, and assigning a new
        // reference lets the next render pick it up.
        Data = (await _paymentBatchService.GetOpenBatchPaymentSummariesAsync()).ToList();
    }
    private async Task RefreshHistoryData()
    {
        HistoryData = (await _paymentBatchService.GetClosedBatchPaymentSummariesAsync()).ToList();
    }

    /// <summary>
    /// Selecting the history tab reloads closed batches every time; switching back to the open tab
    /// reloads nothing, so that list stays as last fetched.
    /// </summary>
    private async Task HandleTabIndexChanged(int tabId)
    {
        activeTabIndex = tabId;

        if (tabId == 1)
        {
            await RefreshHistoryData();
        }
    }

    private void HandleNewBatchClick()
    {
        _navigationManager.NavigateTo("/studentaccounts/transactions/batchpayment/new");
    }

    private void HandleEditBatchClick(int id)
    {
        // The route uses the raw Id, e.g. /studentaccounts/transactions/batchpayment/42, not the
        // zero-padded text shown in the grid.
        _navigationManager.NavigateTo($"/studentaccounts/transactions/batchpayment/{id}");
    }

    private async Task HandleRefreshClick()
    {
        // Any index other than 0 is treated as the history tab.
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
