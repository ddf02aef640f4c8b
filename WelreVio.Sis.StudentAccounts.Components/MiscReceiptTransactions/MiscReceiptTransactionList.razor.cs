/*
 * Shows miscellaneous receipt transactions in a sortable, filterable grid and turns the rows left
 * by the grid's filters and search into a PDF report shown in a viewer. The render tree is built
 * by hand: a loader overlay, then a card whose header holds the grid settings component and whose
 * body holds the grid, an optional PDF viewer and an error line. The list is fetched from the
 * receipt service on first load and on refresh. The grid and settings references are captured
 * during rendering: the settings component opens the grid's default view, and GetFilteredData
 * reads the grid's state when a report is generated.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Telerik.FontIcons;

namespace WelreVio.Sis.StudentAccounts.Components.MiscReceiptTransactions
{
    /// <summary>
    /// Add and edit both navigate to a child route of this path, with id 0 used for a new
    /// transaction.
    /// </summary>
    [Route("/studentaccounts/misccash")]
    public class MiscReceiptTransactionList : ComponentBase
    {
        [Inject]
        NavigationManager _navigationManager { get; set; }

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IMiscReceiptTransactionsService _miscReceiptTransactionService { get; set; }

        /// <summary>
        /// Only StorageIdentifier is written here, taken from the last successful report.
        /// </summary>
        private MiscReceiptTransactionEditModel _model = new MiscReceiptTransactionEditModel();

        /// <summary>
        /// When true, the toolbar omits the Add New and Generate buttons, but export, search and
        /// refresh stay available.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Null until the first GetListAsync call completes, so the grid's first render gets no
        /// data.
        /// </summary>
        private List<MiscReceiptTransactionListModel> data { get; set; }
        private int selectedId { get; set; }

        //Grid Settings
        private TelerikGrid<MiscReceiptTransactionListModel> transactionGridRef { get; set; }
        private WelreVio.Web.Shared.Framework.GridSettingsComponent<MiscReceiptTransactionListModel> transactionGridSettings { get; set; }

        private IEnumerable<MiscReceiptTransactionListModel> filteredData;

        /// <summary> /// PDF SPECIFIC BINDINGS /// </summary>

        private TelerikPdfViewer pdfViewer { get; set; } = new TelerikPdfViewer();

        /// <summary>
        /// Controls whether the PDF viewer is in the render tree; it is cleared at the start of
        /// each report so the old document is hidden while the new one loads.
        /// </summary>
        private bool _pdfReady { get; set; }

        private bool loaderVisible { get; set; }

        private string loaderText { get; set; }

        private string errormessage { get; set; }

        /// <summary>
        /// Decoded bytes of the last report, passed as the viewer's Data.
        /// </summary>
        private byte[] pdfDocumentData { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals that Blazor's diffing relies on, so they must stay
        /// constant for each position and increase within one builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikLoaderContainer>(0);
            builder.AddAttribute(1, "Size", "md");
            builder.AddAttribute(2, "Visible", loaderVisible);
            builder.AddAttribute(3, "ThemeColor", "primary");
            builder.AddAttribute(4, "OverlayThemeColor", "dark");
            builder.AddAttribute(5, "LoaderPosition", LoaderPosition.Top);
            builder.AddAttribute(6, "Text", loaderText);
            builder.AddAttribute(7, "LoaderType", LoaderType.InfiniteSpinner);
            builder.CloseComponent();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "p-4");
            builder.OpenComponent<TelerikCard>(10);
            // A nested RenderFragment gets its own builder, so its sequence numbers start again at
            // 0.
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardHeader);
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridSettingsComponent<MiscReceiptTransactionListModel>>(0);
            builder.AddAttribute(1, "SettingsName", "MiscReceiptsTransactionGridSettings");
            builder.AddAttribute(2, "Title", (string)_loc["MISCELLANEOUS_RECEIPTS"]);
            // Passes whatever grid reference an earlier render captured; on the first render the
            // header runs before the grid, so this is still null.
            builder.AddAttribute(3, "Grid", transactionGridRef);
            // HandleGridStateInit calls into this captured instance.
            builder.AddComponentReferenceCapture(4, value => transactionGridSettings = (GridSettingsComponent<MiscReceiptTransactionListModel>)value);
            builder.CloseComponent();
        }

        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<MiscReceiptTransactionListModel>>(0);
            builder.AddAttribute(1, "Data", data);
            builder.AddAttribute(2, "SelectionMode", GridSelectionMode.Single);
            // The grid raises this when it initialises its state, so the settings component can
            // apply its default view.
            builder.AddAttribute(3, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<MiscReceiptTransactionListModel>>(this, HandleGridStateInit));
            builder.AddAttribute(4, "Pageable", true);
            // Only the grid's display is paged; the Excel export uses AllPages and the report uses
            // GetFilteredData, so neither is limited to 15 rows.
            builder.AddAttribute(5, "PageSize", 15);
            builder.AddAttribute(6, "Sortable", true);
            builder.AddAttribute(7, "Resizable", true);
            builder.AddAttribute(8, "Reorderable", true);
            builder.AddAttribute(9, "ShowColumnMenu", true);
            builder.AddAttribute(10, "GridExport", (RenderFragment)RenderGridExport);
            builder.AddAttribute(11, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
            builder.AddAttribute(12, "GridColumns", (RenderFragment)RenderGridColumns);
            builder.AddComponentReferenceCapture(13, value => transactionGridRef = (TelerikGrid<MiscReceiptTransactionListModel>)value);
            builder.CloseComponent();

            // The viewer exists only after a report has succeeded and is removed again when a new
            // one starts.
            if (_pdfReady)
            {
                builder.OpenComponent<TelerikPdfViewer>(14);
                builder.AddAttribute(15, "Width", "100%");
                builder.AddAttribute(16, "Height", "800px");
                builder.AddAttribute(17, "Data", pdfDocumentData);
                builder.AddAttribute(18, "ChildContent", (RenderFragment)RenderPdfToolBar);
                builder.AddComponentReferenceCapture(19, value => pdfViewer = (TelerikPdfViewer)value);
                builder.CloseComponent();
            }

            // Always rendered, so setting errormessage to an empty string clears any previous
            // message.
            builder.OpenElement(20, "span");
            builder.OpenElement(21, "b");
            builder.AddContent(22, errormessage);
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddAttribute(1, "FileName", "studentfirst-account-transactions-export");
            builder.AddAttribute(2, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderGridToolBar(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                builder.OpenComponent<TelerikButton>(0);
                builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewClick));
                builder.AddAttribute(2, "ButtonType", ButtonType.Button);
                builder.AddAttribute(3, "Icon", (object)FontIcon.Plus);
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["ADD_NEW"])));
                builder.CloseComponent();

                builder.OpenComponent<TelerikButton>(5);
                builder.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGenerateReportClick));
                builder.AddAttribute(7, "ButtonType", ButtonType.Button);
                builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["GENERATE"])));
                builder.CloseComponent();
            }

            // The spacer pushes the export, search and refresh tools to the right end of the
            // toolbar.
            builder.AddMarkupContent(9, "<span class=\"k-toolbar-spacer\"></span>");

            // The ExcelExport command uses the GridExcelExport settings given by RenderGridExport.
            builder.OpenComponent<GridCommandButton>(10);
            builder.AddAttribute(11, "Command", "ExcelExport");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(13);
            // The search text becomes gridState.SearchFilter, which GetFilteredData applies to the
            // report too; 200 ms is the debounce delay in milliseconds.
            builder.AddAttribute(14, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(15);
            builder.AddAttribute(16, "Title", (string)_loc["REFRESH"]);
            // Reloads the full list from the service; the grid keeps its own filters and search
            // and applies them to the new data.
            builder.AddAttribute(17, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "Description");
            builder.AddAttribute(2, "Title", (string)_loc["DESCRIPTION"]);
            // Column templates receive the row as object, so it is cast back to the list model.
            builder.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as MiscReceiptTransactionListModel;
                if (item != null)
                {
                    cell.OpenElement(0, "button");
                    cell.AddAttribute(1, "style", "white-space: nowrap;");
                    cell.AddAttribute(2, "class", "btn btn-link");
                    // The lambda captures this row's item, so each link opens the edit page for
                    // its own Id.
                    cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                    cell.AddContent(4, item.Description);
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(4);
            builder.AddAttribute(5, "Field", "TransactionDate");
            builder.AddAttribute(6, "Title", (string)_loc["DATE"]);
            builder.AddAttribute(7, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as MiscReceiptTransactionListModel;
                cell.OpenElement(0, "span");
                // Formatted with the current culture's short date pattern.
                cell.AddContent(1, item.TransactionDate.ToShortDateString());
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(8);
            builder.AddAttribute(9, "Field", "TransactionTypeName");
            builder.AddAttribute(10, "Title", (string)_loc["TRANSACTION_TYPE"]);
            // Lets the user pick from the column's distinct values instead of typing a filter
            // expression.
            builder.AddAttribute(11, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(12);
            builder.AddAttribute(13, "Field", "Amount");
            builder.AddAttribute(14, "Title", (string)_loc["AMOUNT"]);
            builder.AddAttribute(15, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Right);
            builder.AddAttribute(16, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as MiscReceiptTransactionListModel;
                cell.OpenElement(0, "span");
                // The "c" format uses the current culture's currency, e.g. 1234.5 shows as
                // "$1,234.50" under en-US.
                cell.AddContent(1, item.Amount.ToString("c"));
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(17);
            builder.AddAttribute(18, "Field", "TermName");
            builder.AddAttribute(19, "Title", (string)_loc["TERM"]);
            builder.AddAttribute(20, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(21);
            builder.AddAttribute(22, "Field", "ReceiptNumber");
            builder.AddAttribute(23, "Title", (string)_loc["RECEIPT_N"]);
            builder.AddAttribute(24, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(25);
            builder.AddAttribute(26, "Field", "BankAccountName");
            builder.AddAttribute(27, "Title", (string)_loc["BANK_ACCOUNT"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(28);
            builder.AddAttribute(29, "Field", "CampusName");
            builder.AddAttribute(30, "Title", (string)_loc["CAMPUS"]);
            builder.AddAttribute(31, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(32);
            builder.AddAttribute(33, "Field", "Notes");
            builder.AddAttribute(34, "Title", (string)_loc["NOTES"]);
            builder.AddAttribute(35, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();
        }

        private void RenderPdfToolBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PdfViewerToolBar>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(tools =>
            {
                tools.OpenComponent<PdfViewerToolBarDownloadTool>(0);
                tools.CloseComponent();
                tools.OpenComponent<PdfViewerToolBarPrintTool>(1);
                tools.CloseComponent();
                tools.OpenComponent<PdfViewerToolBarSpacer>(2);
                tools.CloseComponent();
                tools.OpenComponent<PdfViewerToolBarPagerTool>(3);
                tools.CloseComponent();
                tools.OpenComponent<PdfViewerToolBarSpacer>(4);
                tools.CloseComponent();
                tools.OpenComponent<PdfViewerToolBarZoomTool>(5);
                tools.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Blazor renders once before this await completes, with data still null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshTransactionList();
        }

        private async Task HandleRefreshClick()
        {
            await RefreshTransactionList();
        }

        private async Task RefreshTransactionList()
        {
            // Replaces the whole list; there is no merge with earlier results.
            this.data = await _miscReceiptTransactionService.GetListAsync();
        }

        /// <summary>
        /// Rebuilds the grid's filtering outside the grid so the report matches what the user
        /// narrowed the list to. Only filters are copied into the request; no sorts or page are
        /// set, so the result holds every matching row in the order of data.
        /// </summary>
        private List<MiscReceiptTransactionListModel> GetFilteredData()
        {
            var request = new DataSourceRequest();
            // Requires the grid to have rendered and its reference to be captured.
            var gridState = transactionGridRef.GetState();
            List<MiscReceiptTransactionListModel> items = new List<MiscReceiptTransactionListModel>();

            request.Filters = new List<IFilterDescriptor>();
            // Column filters and the search filter are combined, e.g. a Term filter plus the
            // search "fee" keeps only that term's rows whose searchable text contains "fee".
            request.Filters.AddRange(gridState.FilterDescriptors);
            if (gridState.SearchFilter != null)
            {
                request.Filters.Add(gridState.SearchFilter);
            }

            var queryResult = data.ToDataSourceResult(request);
            items.AddRange((IEnumerable<MiscReceiptTransactionListModel>)queryResult.Data);

            return items;
        }

        /// <summary>
        /// Clears the old result, shows the loader, sends the filtered rows to the service, then
        /// either shows the decoded PDF or an error. The loader appears only once the handler
        /// yields at its first await, because Blazor renders at that point.
        /// </summary>
        async Task HandleGenerateReportClick()
        {
            _pdfReady = false;
            loaderVisible = true;
            loaderText = _loc["THE_REPORT_IS_LOADING"];
            errormessage = "";

            // The report is built from exactly the rows the grid filters and search leave, e.g. with
            // the Term filter set to one term, only that term's receipts are sent.
            var reportData = GetFilteredData();

            HttpResponseMessage response;
            // A thrown exception ends the handler with the loader hidden and the message shown;
            // _pdfReady stays false, so no viewer appears.
            try
            {
                response = await _miscReceiptTransactionService.GenerateReportAsync(reportData);
            }
            catch (Exception ex)
            {
                loaderVisible = false;  // hide the loader
                errormessage = "Error: " + ex.Message;
                return;
            }
            loaderVisible = false;  // hide the loader

            // A failed HTTP status and a successful response with Success false are reported
            // separately.
            if (response.IsSuccessStatusCode)
            {
                // The body is JSON carrying a success flag, a message, the document as base64 and
                // a storage identifier.
                MiscReceiptReportResponse reportResult = await response.Content.ReadFromJsonAsync<MiscReceiptReportResponse>();

                if (reportResult.Success)
                {
                    //json result

                    pdfDocumentData = Convert.FromBase64String(reportResult.OutputDocument);

                    _model.StorageIdentifier = reportResult.StorageIdentifier;

                    // A render is requested before the flag is set; the viewer appears once a
                    // render runs with _pdfReady true, at the latest when Blazor renders after
                    // this handler finishes.
                    StateHasChanged();

                    _pdfReady = true;
                }
                else
                {
                    // The server's own message is shown and the viewer stays hidden.
                    errormessage = reportResult.Message;
                }
            }
            else
            {
                loaderVisible = false;  // hide the loader
                // StatusCode.ToString gives the enum name, e.g. a 500 response shows "Error:
                // InternalServerError".
                errormessage = "Error: " + response.StatusCode.ToString();
            }
        }

        void HandleAddNewClick()
        {
            // Id 0 opens the edit page for a new transaction.
            _navigationManager.NavigateTo("/studentaccounts/misccash/0", forceLoad: false);
        }

        void HandleDetailItemEditClick(MiscReceiptTransactionListModel item)
        {
            _navigationManager.NavigateTo($"/studentaccounts/misccash/{item.Id}", forceLoad: false);
        }

        async Task HandleGridStateInit(GridStateEventArgs<MiscReceiptTransactionListModel> args)
        {
            // The settings component receives the state arguments, so the grid starts with the
            // saved default view named by SettingsName.
            await transactionGridSettings.OpenDefaultView(args);
        }
    }
}
