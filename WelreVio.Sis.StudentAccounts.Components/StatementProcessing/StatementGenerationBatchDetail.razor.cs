/*
 * Loads one statement batch and its detail rows from the StudentAccountsAPI client, and lets staff
 * edit amounts, flag rows to post, post or cancel the batch, and send it to the PostToPortal
 * endpoint. OnInitializedAsync first calls ShowSummaryItem, which fetches the batch, derives each
 * row's OkToPostAmount, and sets paging and edit mode from the row count and status. Only after
 * that are the late-fee charge types loaded, using selectedBatch. BuildRenderTree reads the shared
 * fields selectedBatch, _detailData, gridEditMode and the two panel flags. The handlers change
 * those fields and send PUT or POST requests, and posting and canceling reload through
 * ShowSummaryItem on success.
 */
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared.Common;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Attributes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;
using Telerik.Blazor.Components.Common.Grid;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;
using System.Net.Http.Json;
using WelreVio.Web.Shared.Features.Store;
using WelreVio.Web.Shared.Features.UserProfile;
using WelreVio.Sis.StudentAccounts.Features.StatementPrint;


namespace WelreVio.Sis.StudentAccounts.Components.StatementProcessing;

/// <summary>
/// Staff page for one statement batch. It shows the detail grid, or a post-batch form, or a
/// cancel-batch confirmation. Only one of these shows at a time: the grid appears only when neither
/// showPostBatch nor showCancelBatch is set.
/// </summary>
[Route("/studentaccounts/statementprocessing/{BatchId:int}")]
public class StatementGenerationBatchDetail : ComponentBase
{
    /// <summary>
    /// Every handler that reports a result dereferences this with !, so an ancestor must cascade a
    /// NotificationComponent. Without one, the first success or error message throws a
    /// NullReferenceException.
    /// </summary>
    [CascadingParameter] public NotificationComponent? notifier { get; set; }
    /// <summary>
    /// This cascading value is matched by type because no Name is given, so any bool cascaded from
    /// an ancestor lands here. When unset it stays false. When true it removes the Post, Cancel,
    /// Select All and Clear All buttons and the row edit commands, but not Publish, export, search
    /// or Refresh.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    /// <summary>
    /// Queried once, in OnInitializedAsync, to fill chargeTypesList for the late-fee combo on the
    /// post form.
    /// </summary>
    [Inject] private ITransactionTypesService _transactionTypeService { get; set; } = default!;
    /// <summary>
    /// Queried on every ShowSummaryItem call to refill termList for the term combo on the post
    /// form.
    /// </summary>
    [Inject] private ITermsService _termService { get; set; } = default!;

    /// <summary>
    /// Used only to call the browser's window.open when a documentation request is viewed.
    /// </summary>
    [Inject] private IJSRuntime JsRuntime { get; set; } = default!;
    /// <summary>
    /// Every page move here passes false for forceLoad, so it stays inside the running app: back to
    /// the list, to a student account, or to a statement report.
    /// </summary>
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    /// <summary>
    /// Captions, tooltips and most notifier messages are looked up by key here. The cancel button
    /// text and the two "Batch Id not found" warnings are the exceptions.
    /// </summary>
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    /// <summary>
    /// Bound from the {BatchId:int} route segment, so only integer paths reach this page. It is
    /// read on first load and by Refresh. Reloads after a post or cancel use selectedBatch.Id
    /// instead.
    /// </summary>
    [Parameter] public int BatchId { get; set; }

    /// <summary>
    /// Each request builds a fresh named client, StudentAccountsAPI, and sends a path relative to
    /// that client's base address. Every batch read and write on this page goes through it.
    /// </summary>
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;

    /// <summary>
    /// Rows bound to the grid's Data. ShowSummaryItem and UpdateAllDetailItems swap in new list
    /// instances, while UpdateItem edits rows in place. After a load, the row objects are the same
    /// ones held in selectedBatch.Details, because the list copy only copies references.
    /// </summary>
    private List<StatementProcessingDetailModel> _detailData { get; set; } = new();
    /// <summary>
    /// Source for the header, model for both confirmation forms, and body of the cancel and
    /// PostToPortal requests. The initial empty instance is replaced by the API result on first
    /// load. It is nullable because GetFromJsonAsync can return null for a JSON null body.
    /// </summary>
    private StatementProcessingSummaryModel? selectedBatch { get; set; } = new();
    /// <summary>
    /// Terms for the post form's term combo, refilled on each reload.
    /// </summary>
    private List<TermListModel> termList { get; set; } = new();
    /// <summary>
    /// Late-fee types for the post form, already limited to charge types ("C") and sorted by name.
    /// </summary>
    private List<TransactionTypeListModel> chargeTypesList { get; set; } = new();
    /// <summary>
    /// Starts at 15, the first entry in _gridPageSizes. The pager then opens on a size that is in
    /// its list.
    /// </summary>
    private int pageSize { get; set; } = 15;
    /// <summary>
    /// Set by HandleCancelBatchClick. While true, the cancel card replaces the grid.
    /// </summary>
    private bool showCancelBatch { get; set; }
    /// <summary>
    /// Set by HandlePostBatchClick. While true, the post form replaces the grid. The two click
    /// handlers clear each other's flag, so at most one panel is open.
    /// </summary>
    private bool showPostBatch { get; set; }
    /// <summary>
    /// Recomputed from the row count on every load in ShowSummaryItem.
    /// </summary>
    private bool pageable { get; set; }
    /// <summary>
    /// The null entry is passed to the pager along with the numeric sizes.
    /// </summary>
    private List<int?> _gridPageSizes => new() { 15, 30, 50, 100, null };
    /// <summary>
    /// Turns the spinner overlay on and off. ShowSummaryItem sets it before its GET and clears it
    /// after the terms load.
    /// </summary>
    private bool loaderVisible { get; set; }
    /// <summary>
    /// Caption under the spinner, set to the localized LOADING text.
    /// </summary>
    private string? loaderText { get; set; }

    /// <summary>
    /// Default until ShowSummaryItem replaces it with Incell or None based on the batch status. The
    /// command column also reads it to decide whether to show row edit buttons.
    /// </summary>
    private GridEditMode gridEditMode { get; set; } = GridEditMode.Incell;
    /// <summary>
    /// Assigned an instance up front so the Rebind call in ShowSummaryItem has a target. Nothing in
    /// this file captures the grid into it.
    /// </summary>
    private TelerikGrid<StatementProcessingDetailModel>? gridRef { get; set; } = new();

    /// <summary>
    /// Builds the whole page by hand: the loader, then an outer div holding one of the grid card,
    /// the post card or the cancel card. Sequence numbers restart at 0 inside each RenderFragment
    /// lambda because each fragment renders with its own builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Emitted on every render, outside the padded div, and only toggled through Visible. This
        // lets it overlay the grid or a form while a load runs.
        builder.OpenComponent<TelerikLoaderContainer>(0);
        builder.AddAttribute(1, "Size", "md");
        builder.AddAttribute(2, "Visible", loaderVisible);
        builder.AddAttribute(3, "ThemeColor", "primary");
        builder.AddAttribute(4, "OverlayThemeColor", "dark");
        builder.AddAttribute(5, "LoaderPosition", LoaderPosition.Start);
        builder.AddAttribute(6, "Text", loaderText);
        builder.AddAttribute(7, "LoaderType", LoaderType.InfiniteSpinner);
        builder.CloseComponent();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "p-4");

        // The grid card is built only when no confirmation panel is open. Opening post or cancel
        // replaces the grid instead of stacking below it.
        if (!showPostBatch && !showCancelBatch)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "py-4");
            builder.OpenComponent<TelerikCard>(12);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    // While selectedBatch is null the card header stays empty.
                    if (selectedBatch != null)
                    {
                        header.OpenElement(0, "span");
                        header.AddAttribute(1, "class", "h5");
                        header.AddContent(2, _loc["STATEMENT_PROCESSING"].Value);
                        header.AddContent(3, " ");
                        header.AddContent(4, _loc["BATCH_NUMBER"].Value);
                        header.AddContent(5, " ");
                        // Pads the batch id to eight digits, e.g. 42 shows as 00000042. The post
                        // and cancel headers use six digits for the same batch (000042).
                        header.AddContent(6, selectedBatch.Id.ToString("00000000"));
                        header.CloseElement();
                        header.AddMarkupContent(7, "<span class=\"h5\"> &nbsp;  </span>");
                        header.OpenElement(8, "span");
                        header.AddAttribute(9, "class", "h5");
                        header.AddContent(10, _loc["STATUS"].Value);
                        header.AddContent(11, " ");
                        // Shows StatusName as text, while every enabling rule on this page tests
                        // StatusCode instead.
                        header.AddContent(12, selectedBatch.StatusName);
                        header.CloseElement();
                    }
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikGrid<StatementProcessingDetailModel>>(0);
                    body.AddAttribute(1, "Sortable", true);
                    body.AddAttribute(2, "Groupable", true);
                    body.AddAttribute(3, "Resizable", true);
                    // False for 15 rows or fewer, so small batches show without any pager.
                    body.AddAttribute(4, "Pageable", pageable);
                    body.AddAttribute(5, "EditMode", gridEditMode);
                    // Replacing _detailData with a new list gives the grid a new Data reference.
                    // That is what makes it reread rows after a reload or a bulk update.
                    body.AddAttribute(6, "Data", _detailData);
                    body.AddAttribute(7, "SelectionMode", GridSelectionMode.Single);
                    body.AddAttribute(8, "FilterMode", GridFilterMode.FilterMenu);
                    // Runs UpdateItem when the grid commits an edited row, including through the
                    // Save command in the command column.
                    body.AddAttribute(9, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateItem));
                    // Passed back on every render. Without the PageSizeChanged handler below, the
                    // pager would fall back to the stored size after each rerender.
                    body.AddAttribute(10, "PageSize", pageSize);
                    // Stores the page size the user picks so the next render passes the same
                    // PageSize back to the grid.
                    body.AddAttribute(11, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));

                    body.AddAttribute(12, "GridSettings", (RenderFragment)(settings =>
                    {
                        settings.OpenComponent<GridPagerSettings>(0);
                        settings.AddAttribute(1, "InputType", PagerInputType.Input);
                        settings.AddAttribute(2, "PageSizes", _gridPageSizes);
                        settings.CloseComponent();
                    }));

                    body.AddAttribute(13, "GridExport", (RenderFragment)(export =>
                    {
                        export.OpenComponent<GridExcelExport>(0);
                        export.AddAttribute(1, "FileName", "studentfirst-statement-export");
                        // Exports every row, not just the visible page.
                        export.AddAttribute(2, "AllPages", true);
                        export.CloseComponent();
                    }));

                    // Sums must be declared here for the Balance and LateFeeAmount footer
                    // templates below to read context.Sum.
                    body.AddAttribute(14, "GridAggregates", (RenderFragment)(aggregates =>
                    {
                        aggregates.OpenComponent<GridAggregate>(0);
                        // The field is given as a string and must match the model property name,
                        // because the grid looks the value up by that name.
                        aggregates.AddAttribute(1, "Field", "Balance");
                        aggregates.AddAttribute(2, "Aggregate", GridAggregateType.Sum);
                        aggregates.CloseComponent();
                        aggregates.OpenComponent<GridAggregate>(3);
                        aggregates.AddAttribute(4, "Field", "LateFeeAmount");
                        aggregates.AddAttribute(5, "Aggregate", GridAggregateType.Sum);
                        aggregates.CloseComponent();
                    }));

                    body.AddAttribute(15, "GridToolBarTemplate", (RenderFragment)(toolbar =>
                    {
                        toolbar.OpenComponent<TelerikButton>(0);
                        // Back returns to the batch list without saving. In-cell edits are saved
                        // only through UpdateItem.
                        toolbar.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGoBackClick));
                        toolbar.AddAttribute(2, "Icon", FontIcon.ArrowLeft);
                        toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["BACK_TO_LIST"].Value)));
                        toolbar.CloseComponent();

                        // Read-only users get only Back, Publish, export, search and Refresh in
                        // this toolbar.
                        if (!isReadonly)
                        {
                            // Cancel, Select All and Clear All need the batch to be "O" or "N".
                            // Post Batch further down needs "O" only.
                            bool openOrNew = selectedBatch != null && (selectedBatch.StatusCode == "O" || selectedBatch.StatusCode == "N");

                            toolbar.AddMarkupContent(4, "<span>&nbsp;  </span>");
                            toolbar.OpenComponent<TelerikButton>(5);
                            toolbar.AddAttribute(6, "Icon", FontIcon.Save);
                            // Enabled only for status "O", the same status for which
                            // ShowSummaryItem turns in-cell editing on.
                            toolbar.AddAttribute(7, "Enabled", selectedBatch != null && selectedBatch.StatusCode == "O");
                            toolbar.AddAttribute(8, "Title", _loc["COMPLETE_AND_POST_THIS_BATCH"].Value);
                            // Opens the post form rather than posting directly. The request is
                            // sent later by HandlePostSelectedBatch.
                            toolbar.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePostBatchClick));
                            toolbar.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["POST_BATCH"].Value)));
                            toolbar.CloseComponent();

                            toolbar.OpenComponent<TelerikButton>(11);
                            toolbar.AddAttribute(12, "Icon", FontIcon.Cancel);
                            toolbar.AddAttribute(13, "Enabled", openOrNew);
                            toolbar.AddAttribute(14, "Title", _loc["CANCEL_THIS_BATCH"].Value);
                            // Opens the cancel confirmation. The cancel request is sent only when
                            // that form is submitted.
                            toolbar.AddAttribute(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelBatchClick));
                            toolbar.AddAttribute(16, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CANCEL_BATCH"].Value)));
                            toolbar.CloseComponent();

                            toolbar.AddMarkupContent(17, "<span>&nbsp;  </span>");
                            toolbar.OpenComponent<TelerikButton>(18);
                            toolbar.AddAttribute(19, "Icon", FontIcon.CheckCircle);
                            toolbar.AddAttribute(20, "Enabled", openOrNew);
                            toolbar.AddAttribute(21, "Title", _loc["SELECT_POST_ALL"].Value);
                            // Select All and Clear All both route through UpdateAllDetailItems,
                            // which saves every row in one request.
                            toolbar.AddAttribute(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSelectAllClick));
                            toolbar.AddAttribute(23, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["SELECT_ALL"].Value)));
                            toolbar.CloseComponent();

                            toolbar.OpenComponent<TelerikButton>(24);
                            toolbar.AddAttribute(25, "Icon", FontIcon.XCircle);
                            toolbar.AddAttribute(26, "Enabled", openOrNew);
                            toolbar.AddAttribute(27, "Title", _loc["CLEAR_ALL_ITEMS"].Value);
                            toolbar.AddAttribute(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClearAllClick));
                            toolbar.AddAttribute(29, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CLEAR_ALL"].Value)));
                            toolbar.CloseComponent();
                        }

                        // The spacer pushes Publish, export, search and Refresh to the far end of
                        // the toolbar.
                        toolbar.AddMarkupContent(30, "<span class=\"k-toolbar-spacer\"></span>");
                        toolbar.OpenComponent<LoadingButton>(31);
                        toolbar.AddAttribute(32, "Icon", FontIcon.Upload);
                        toolbar.AddAttribute(33, "LoadingLabel", _loc["PUBLISHING"].Value);
                        // Publishing is allowed only for status "C". This button sits outside the
                        // isReadonly check, so read-only users still see it.
                        toolbar.AddAttribute(34, "Enabled", selectedBatch != null && selectedBatch.StatusCode == "C");
                        toolbar.AddAttribute(35, "ThemeColor", "secondary");
                        // Publishing does not reload the batch, so the status shown stays as it
                        // was before the click.
                        toolbar.AddAttribute(36, "OnClick", EventCallback.Factory.Create(this, HandlePostPdfClick));
                        toolbar.AddAttribute(37, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["PUBLISH_TO_PORTAL"].Value)));
                        toolbar.CloseComponent();

                        toolbar.OpenComponent<GridCommandButton>(38);
                        // The ExcelExport command runs the GridExcelExport declared above, which
                        // includes every page.
                        toolbar.AddAttribute(39, "Command", "ExcelExport");
                        toolbar.AddAttribute(40, "ChildContent", (RenderFragment)(content =>
                            content.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
                        toolbar.CloseComponent();

                        toolbar.OpenComponent<GridSearchBox>(41);
                        // Waits 200 ms after typing stops before filtering, so the grid does not
                        // refilter on every keystroke.
                        toolbar.AddAttribute(42, "DebounceDelay", 200);
                        toolbar.CloseComponent();

                        toolbar.OpenComponent<GridCommandButton>(43);
                        toolbar.AddAttribute(44, "Title", _loc["REFRESH"].Value);
                        // The command args are ignored. The click reloads the batch, its rows and
                        // the terms through ShowSummaryItem.
                        toolbar.AddAttribute(45, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                        toolbar.AddAttribute(46, "ChildContent", (RenderFragment)(content =>
                            content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
                        toolbar.CloseComponent();
                    }));

                    // Shown whenever _detailData is empty, including before the first load
                    // completes.
                    body.AddAttribute(16, "NoDataTemplate", (RenderFragment)(noData =>
                    {
                        noData.OpenElement(0, "span");
                        noData.AddContent(1, _loc["NO_ENTRIES_FOUND_FOR_STATEMENTS"].Value);
                        noData.CloseElement();
                    }));

                    body.AddAttribute(17, "GridColumns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridColumn>(0);
                        columns.AddAttribute(1, "Editable", false);
                        // Fullname drives sorting and filtering for this column, while the
                        // Template replaces the cell text with a link-styled button.
                        columns.AddAttribute(2, "Field", "Fullname");
                        columns.AddAttribute(3, "Title", _loc["STUDENT_NAME"].Value);
                        // Student names render as links to the student's account page, keyed by
                        // StudentId.
                        columns.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
                        {
                            // Rows arrive as object. The ! asserts each one is a
                            // StatementProcessingDetailModel, which holds while Data is
                            // _detailData.
                            var item = context as StatementProcessingDetailModel;
                            cell.OpenElement(0, "span");
                            cell.OpenElement(1, "button");
                            cell.AddAttribute(2, "style", "cursor: pointer; white-space: nowrap;");
                            // The lambda captures this row's item, so each button opens its own
                            // student's account.
                            cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemClick(item!.StudentId)));
                            cell.AddAttribute(4, "class", "btn btn-link");
                            cell.AddContent(5, item!.Fullname);
                            cell.CloseElement();
                            cell.CloseElement();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(5);
                        columns.AddAttribute(6, "Editable", false);
                        columns.AddAttribute(7, "Field", "StudentIdentifier");
                        columns.AddAttribute(8, "Title", _loc["STUDENT_NUMBER"].Value);
                        // StudentIdentifier uses the standard filter menu. The columns below use
                        // CheckBoxList, which offers the distinct values as checkboxes.
                        columns.AddAttribute(9, "FilterMenuType", FilterMenuType.Menu);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(10);
                        columns.AddAttribute(11, "Editable", false);
                        columns.AddAttribute(12, "Field", "StatusName");
                        columns.AddAttribute(13, "Title", _loc["STUDENT_STATUS"].Value);
                        columns.AddAttribute(14, "FilterMenuType", FilterMenuType.CheckBoxList);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(15);
                        columns.AddAttribute(16, "Editable", false);
                        columns.AddAttribute(17, "Field", "ProgramName");
                        columns.AddAttribute(18, "Title", _loc["PROGRAM"].Value);
                        columns.AddAttribute(19, "FilterMenuType", FilterMenuType.CheckBoxList);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(20);
                        columns.AddAttribute(21, "Editable", false);
                        columns.AddAttribute(22, "Field", "CampusName");
                        columns.AddAttribute(23, "Title", _loc["CAMPUS"].Value);
                        columns.AddAttribute(24, "FilterMenuType", FilterMenuType.CheckBoxList);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(25);
                        columns.AddAttribute(26, "Editable", false);
                        columns.AddAttribute(27, "Field", "TransactionType");
                        columns.AddAttribute(28, "Title", _loc["TYPE"].Value);
                        columns.AddAttribute(29, "FilterMenuType", FilterMenuType.CheckBoxList);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(30);
                        columns.AddAttribute(31, "Editable", false);
                        columns.AddAttribute(32, "Field", "TermName");
                        columns.AddAttribute(33, "Title", _loc["TERMNAME"].Value);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(34);
                        columns.AddAttribute(35, "Editable", false);
                        columns.AddAttribute(36, "Field", "Description");
                        columns.AddAttribute(37, "Title", _loc["DESCRIPTION"].Value);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(38);
                        columns.AddAttribute(39, "Width", "150px");
                        // One of three editable columns. The columns above are marked Editable
                        // false, so Incell mode skips them.
                        columns.AddAttribute(40, "Editable", true);
                        columns.AddAttribute(41, "Field", "Balance");
                        columns.AddAttribute(42, "Title", _loc["BALANCE"].Value);
                        // The red marker needs two things: the row was flagged as edited, and the
                        // balance differs from OriginalBalance. A balance edited back to its
                        // original value shows no marker.
                        columns.AddAttribute(43, "Template", (RenderFragment<object>)(context => cell =>
                        {
                            var e = context as StatementProcessingDetailModel;
                            cell.OpenElement(0, "span");
                            // Formatted with the current culture's currency format. For example,
                            // 120.5 shows as $120.50 under en-US.
                            cell.AddContent(1, e!.Balance.ToString("C"));
                            cell.CloseElement();
                            if (e.IsTransactionEdited && !e.Balance.Equals(e.OriginalBalance))
                            {
                                cell.OpenElement(2, "span");
                                cell.AddAttribute(3, "title", _loc["AMOUNT_EDITED"].Value);
                                cell.AddAttribute(4, "style", "color: red;");
                                cell.AddContent(5, " ** ");
                                cell.CloseElement();
                            }
                        }));
                        columns.AddAttribute(44, "EditorTemplate", (RenderFragment<object>)(context => editor =>
                        {
                            var item = context as StatementProcessingDetailModel;
                            editor.OpenComponent<TelerikNumericTextBox<decimal>>(0);
                            editor.AddAttribute(1, "Decimals", 2);
                            // Value and ValueChanged together form a manual two-way binding to the
                            // row being edited.
                            editor.AddAttribute(2, "Value", item!.Balance);
                            // Writes straight into the row being edited. UpdateItem then copies it
                            // onto the matching row in _detailData.
                            editor.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => item.Balance = value));
                            // ValueExpression names the bound property for field tracking. Blazor
                            // input components expect it alongside Value and ValueChanged.
                            editor.AddAttribute(4, "ValueExpression", (Expression<Func<decimal>>)(() => item.Balance));
                            editor.CloseComponent();
                        }));
                        // Rendered under each group when the user groups by a column, showing the
                        // Balance sum within that group.
                        columns.AddAttribute(45, "GroupFooterTemplate", (RenderFragment<GridGroupTemplateContext>)(context => footer =>
                        {
                            footer.OpenElement(0, "span");
                            footer.AddAttribute(1, "style", "float: right;");
                            // GetValueOrDefault shows an empty or null sum as 0.00 in the current
                            // currency format.
                            footer.AddContent(2, context.Sum.GetValueOrDefault().ToString("C"));
                            footer.CloseElement();
                        }));
                        // Grand-total footer for the column, read from the Sum aggregate declared
                        // in GridAggregates.
                        columns.AddAttribute(46, "FooterTemplate", (RenderFragment<FooterTemplateContext>)(context => footer =>
                        {
                            footer.OpenElement(0, "span");
                            footer.AddAttribute(1, "style", "float: right;");
                            footer.AddContent(2, context.Sum.GetValueOrDefault().ToString("C"));
                            footer.CloseElement();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(47);
                        columns.AddAttribute(48, "Width", "150px");
                        columns.AddAttribute(49, "Editable", true);
                        columns.AddAttribute(50, "Field", "LateFeeAmount");
                        columns.AddAttribute(51, "Title", _loc["LATE_FEE"].Value);
                        columns.AddAttribute(52, "Template", (RenderFragment<object>)(context => cell =>
                        {
                            var e = context as StatementProcessingDetailModel;
                            cell.OpenElement(0, "span");
                            // LateFeeAmount is nullable. A row with no late fee shows as zero in
                            // currency format, for example $0.00.
                            cell.AddContent(1, e!.LateFeeAmount.GetValueOrDefault().ToString("C"));
                            cell.CloseElement();
                            // Unlike Balance, this marker depends only on IsTransactionEdited.
                            // UpdateItem sets that flag from late-fee changes alone.
                            if (e.IsTransactionEdited)
                            {
                                cell.OpenElement(2, "span");
                                cell.AddAttribute(3, "title", _loc["AMOUNT_EDITED"].Value);
                                cell.AddAttribute(4, "style", "color: red;");
                                cell.AddContent(5, " ** ");
                                cell.CloseElement();
                            }
                        }));
                        columns.AddAttribute(53, "EditorTemplate", (RenderFragment<object>)(context => editor =>
                        {
                            var item = context as StatementProcessingDetailModel;
                            // A nullable numeric box, so clearing it stores null in LateFeeAmount
                            // rather than 0.
                            editor.OpenComponent<TelerikNumericTextBox<decimal?>>(0);
                            editor.AddAttribute(1, "Decimals", 2);
                            editor.AddAttribute(2, "Value", item!.LateFeeAmount);
                            editor.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => item.LateFeeAmount = value));
                            editor.AddAttribute(4, "ValueExpression", (Expression<Func<decimal?>>)(() => item.LateFeeAmount));
                            editor.CloseComponent();
                        }));
                        columns.AddAttribute(54, "GroupFooterTemplate", (RenderFragment<GridGroupTemplateContext>)(context => footer =>
                        {
                            footer.OpenElement(0, "span");
                            footer.AddAttribute(1, "style", "float: right;");
                            footer.AddContent(2, context.Sum.GetValueOrDefault().ToString("C"));
                            footer.CloseElement();
                        }));
                        columns.AddAttribute(55, "FooterTemplate", (RenderFragment<FooterTemplateContext>)(context => footer =>
                        {
                            footer.OpenElement(0, "span");
                            footer.AddAttribute(1, "style", "float: right;");
                            footer.AddContent(2, context.Sum.GetValueOrDefault().ToString("C"));
                            footer.CloseElement();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(56);
                        columns.AddAttribute(57, "Editable", true);
                        // The post flag is edited in the cell like the amounts. UpdateItem reads
                        // it from the edited copy and recomputes OkToPostAmount.
                        columns.AddAttribute(58, "Field", "IsOkToPost");
                        columns.AddAttribute(59, "Title", _loc["POST_Q"].Value);
                        columns.AddAttribute(60, "FilterMenuType", FilterMenuType.CheckBoxList);
                        columns.AddAttribute(61, "Template", (RenderFragment<object>)(context => cell =>
                        {
                            var item = context as StatementProcessingDetailModel;
                            cell.OpenComponent<TelerikSwitch<bool>>(0);
                            // Read-only in display mode. The value can only change through the
                            // in-cell editor below or the Select All and Clear All buttons.
                            cell.AddAttribute(1, "Enabled", false);
                            cell.AddAttribute(2, "Value", item!.IsOkToPost);
                            // The switch is disabled, so clicks in display mode do not reach this
                            // handler.
                            cell.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => item.IsOkToPost = value));
                            cell.AddAttribute(4, "ValueExpression", (Expression<Func<bool>>)(() => item.IsOkToPost));
                            cell.CloseComponent();
                        }));
                        columns.AddAttribute(62, "EditorTemplate", (RenderFragment<object>)(context => editor =>
                        {
                            var item = context as StatementProcessingDetailModel;
                            editor.OpenComponent<TelerikSwitch<bool>>(0);
                            // In edit mode the switch is enabled and writes straight into the
                            // edited row, which UpdateItem then reads.
                            editor.AddAttribute(1, "Value", item!.IsOkToPost);
                            editor.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => item.IsOkToPost = value));
                            editor.AddAttribute(3, "ValueExpression", (Expression<Func<bool>>)(() => item.IsOkToPost));
                            editor.CloseComponent();
                        }));
                        columns.CloseComponent();

                        // The statement column is added only for status "P" or "C". Other statuses
                        // have no statement or document to open.
                        if (selectedBatch!.StatusCode == "P" || selectedBatch.StatusCode == "C")
                        {
                            columns.OpenComponent<GridColumn>(63);
                            columns.AddAttribute(64, "Editable", false);
                            columns.AddAttribute(65, "Field", "Fullname");
                            columns.AddAttribute(66, "Title", _loc["STATEMENT"].Value);
                            columns.AddAttribute(67, "Template", (RenderFragment<object>)(context => cell =>
                            {
                                var item = context as StatementProcessingDetailModel;
                                // Rows not marked to post get an empty statement cell.
                                if (item!.IsOkToPost)
                                {
                                    // A request id of 0 is treated the same as null: no
                                    // documentation request. Print shows only when a StatementId
                                    // exists. A row with neither gets an empty cell.
                                    if (item.DocumentationRequestId == 0 || item.DocumentationRequestId == null)
                                    {
                                        if (item.StatementId != null)
                                        {
                                            cell.OpenElement(0, "span");
                                            cell.OpenElement(1, "button");
                                            cell.AddAttribute(2, "style", "cursor: pointer; white-space: nowrap;color: cadetblue;");
                                            // StatementId is known to be non-null here, so
                                            // GetValueOrDefault passes its actual value.
                                            cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandlePrintReportClick(item.StatementId.GetValueOrDefault())));
                                            cell.AddAttribute(4, "class", "far fa-file-alt");
                                            cell.AddContent(5, _loc["PRINT"].Value);
                                            cell.CloseElement();
                                            cell.CloseElement();
                                        }
                                    }
                                    else
                                    {
                                        cell.OpenElement(6, "span");
                                        cell.OpenElement(7, "button");
                                        cell.AddAttribute(8, "style", "cursor: pointer; white-space: nowrap;");
                                        // Passes the whole row, because the target URL needs both
                                        // StudentId and DocumentationRequestId.
                                        cell.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleViewDocumentationRequestReport(item)));
                                        cell.AddAttribute(10, "class", "btn btn-link");
                                        cell.AddContent(11, _loc["VIEW_DOCUMENTATION_REQUEST"].Value);
                                        cell.CloseElement();
                                        cell.CloseElement();
                                    }
                                }
                            }));
                            columns.CloseComponent();
                        }

                        // The column is always present at 200px, but its buttons are emitted only
                        // under the condition below. Otherwise the column stays empty.
                        columns.OpenComponent<GridCommandColumn>(68);
                        columns.AddAttribute(69, "Width", "200px");
                        columns.AddAttribute(70, "ChildContent", (RenderFragment<object>)(context => commands =>
                        {
                            // Edit buttons appear only when the batch is editable (Incell, which
                            // ShowSummaryItem sets only for status "O") and the user is not
                            // read-only.
                            if (gridEditMode == GridEditMode.Incell && !isReadonly)
                            {
                                commands.OpenComponent<GridCommandButton>(0);
                                commands.AddAttribute(1, "Command", "Edit");
                                commands.AddAttribute(2, "Icon", FontIcon.Pencil);
                                commands.AddAttribute(3, "ThemeColor", "primary");
                                commands.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["EDIT"].Value)));
                                commands.CloseComponent();

                                commands.OpenComponent<GridCommandButton>(5);
                                commands.AddAttribute(6, "Command", "Save");
                                commands.AddAttribute(7, "Icon", FontIcon.Save);
                                // ShowInEdit keeps Update and Cancel hidden until the row is in
                                // edit mode, while Edit shows only outside it.
                                commands.AddAttribute(8, "ShowInEdit", true);
                                commands.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["UPDATE"].Value)));
                                commands.CloseComponent();

                                commands.OpenComponent<GridCommandButton>(10);
                                commands.AddAttribute(11, "Command", "Cancel");
                                commands.AddAttribute(12, "Icon", FontIcon.Cancel);
                                commands.AddAttribute(13, "ShowInEdit", true);
                                commands.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CANCEL"].Value)));
                                commands.CloseComponent();
                            }
                        }));
                        columns.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Post panel, shown in place of the grid after HandlePostBatchClick.
        if (showPostBatch)
        {
            // Each top-level branch uses its own sequence numbers (8–13, 14–17, 18–21). This keeps
            // render-tree diffing stable when the view switches.
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "py-4");
            builder.OpenComponent<TelerikCard>(16);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "span");
                    header.AddAttribute(1, "class", "h5");
                    header.OpenComponent<TelerikFontIcon>(2);
                    header.AddAttribute(3, "Icon", (FontIcon?)FontIcon.Save);
                    header.CloseComponent();
                    header.AddContent(4, "  ");
                    header.AddContent(5, _loc["POST_BATCH"].Value);
                    header.CloseElement();
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h5");
                    header.AddContent(8, "\u00A0 ");
                    header.AddContent(9, selectedBatch!.Id.ToString("000000"));
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
                {
                    // The form edits selectedBatch directly, so values entered here stay on the
                    // model even if the panel is closed without submitting.
                    body.OpenComponent<TelerikForm>(0);
                    body.AddAttribute(1, "Model", selectedBatch);
                    // OnValidSubmit runs only after the DataAnnotationsValidator finds no errors.
                    // Any errors are listed in the validation summary.
                    body.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandlePostSelectedBatch));
                    body.AddAttribute(3, "FormValidation", (RenderFragment)(validation =>
                    {
                        validation.OpenComponent<DataAnnotationsValidator>(0);
                        validation.CloseComponent();
                        validation.OpenComponent<TelerikValidationSummary>(1);
                        validation.CloseComponent();
                    }));
                    body.AddAttribute(4, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormGroup>(0);
                        // Two columns: reference number and date share the first row, then the
                        // charge-type combo spans both.
                        items.AddAttribute(1, "Columns", 2);
                        items.AddAttribute(2, "ColumnSpacing", "20px");
                        items.AddAttribute(3, "LabelText", _loc["LATE_FEE_TRANSACTION_REFERENCE_AND_DATE"].Value);
                        items.AddAttribute(4, "ChildContent", (RenderFragment)(group =>
                        {
                            group.OpenComponent<FormItem>(0);
                            // Reference number and transaction date can be edited only when the
                            // batch has a late-fee percent. Without one they keep their current
                            // values.
                            group.AddAttribute(1, "Enabled", selectedBatch!.LateFeePercent.HasValue);
                            // ColSpan 1 places the reference number beside the date in the
                            // two-column group.
                            group.AddAttribute(2, "ColSpan", 1);
                            // With no Template, the form generates the editor from the type of the
                            // ReferenceNumber property.
                            group.AddAttribute(3, "Field", "ReferenceNumber");
                            group.AddAttribute(4, "LabelText", _loc["REFERENCE_NUMBER"].Value);
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(5);
                            // A Template replaces the generated editor, so the label, picker and
                            // hint are drawn by hand here.
                            group.AddAttribute(6, "Field", "TransactionDate");
                            group.AddAttribute(7, "Template", (RenderFragment)(field =>
                            {
                                field.OpenElement(0, "label");
                                field.AddAttribute(1, "for", "TransactionDate");
                                field.AddAttribute(2, "class", "k-label k-form-label");
                                field.AddContent(3, $"{_loc["TRANSACTION_DATE"]}:");
                                field.CloseElement();
                                field.OpenComponent<TelerikDatePicker<DateOnly?>>(4);
                                // Follows the reference number rule: without a late-fee percent,
                                // the date stays at the value HandlePostBatchClick set.
                                field.AddAttribute(5, "Enabled", selectedBatch!.LateFeePercent.HasValue);
                                field.AddAttribute(6, "Id", "TransactionDate");
                                // Shows the date HandlePostBatchClick set to today when the form
                                // opened.
                                field.AddAttribute(7, "Value", selectedBatch.TransactionDate);
                                // Writes the picked date back to selectedBatch.
                                // HandlePostSelectedBatch copies it into the request's
                                // TransactionDate.
                                field.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => selectedBatch.TransactionDate = value));
                                field.AddAttribute(9, "ValueExpression", (Expression<Func<DateOnly?>>)(() => selectedBatch.TransactionDate));
                                field.CloseComponent();
                                field.OpenElement(10, "small");
                                field.AddContent(11, _loc["TRANSACTION_DATE_FOR_LATE_FEES"].Value);
                                field.CloseElement();
                            }));
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(8);
                            group.AddAttribute(9, "ColSpan", 2);
                            group.AddAttribute(10, "Field", "LateFeeTransactionTypeId");
                            group.AddAttribute(11, "Template", (RenderFragment)(field =>
                            {
                                field.OpenComponent<SetupLabel>(0);
                                field.AddAttribute(1, "For", "lateFeeTransactionTypeId");
                                field.AddAttribute(2, "Route", "/settings/config/{instid}/studentaccounts/transactioncodes");
                                field.AddAttribute(3, "Name", $"{_loc["LATE_FEE_TRANSACTION_TYPE"]}");
                                field.CloseComponent();
                                field.OpenComponent<TelerikComboBox<TransactionTypeListModel, int?>>(4);
                                // Offers only charge types, as filtered and sorted in
                                // OnInitializedAsync.
                                field.AddAttribute(5, "Data", chargeTypesList);
                                field.AddAttribute(6, "Id", "lateFeeTransactionTypeId");
                                field.AddAttribute(7, "TextField", "Name");
                                field.AddAttribute(8, "ValueField", "Id");
                                field.AddAttribute(9, "Width", "100%");
                                // The combo's value is the type's Id, written to
                                // LateFeeTransactionTypeId. HandlePostSelectedBatch copies it into
                                // the post request.
                                field.AddAttribute(10, "Value", selectedBatch!.LateFeeTransactionTypeId);
                                field.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => selectedBatch.LateFeeTransactionTypeId = value));
                                field.AddAttribute(12, "ValueExpression", (Expression<Func<int?>>)(() => selectedBatch.LateFeeTransactionTypeId));
                                field.CloseComponent();
                            }));
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(12);
                            group.AddAttribute(13, "Field", "TermId");
                            group.AddAttribute(14, "Template", (RenderFragment)(field =>
                            {
                                field.OpenElement(0, "label");
                                field.AddAttribute(1, "for", "TermId");
                                field.AddAttribute(2, "class", "k-label k-form-label");
                                field.AddContent(3, $"{_loc["TERM"]}:");
                                field.CloseElement();
                                field.OpenComponent<TelerikComboBox<TermListModel, int?>>(4);
                                // Filled by ShowSummaryItem. The chosen Id goes into the post
                                // request's TermId.
                                field.AddAttribute(5, "Data", termList);
                                field.AddAttribute(6, "Id", "TermId");
                                field.AddAttribute(7, "TextField", "Name");
                                field.AddAttribute(8, "ValueField", "Id");
                                field.AddAttribute(9, "Value", selectedBatch!.TermId);
                                field.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => selectedBatch.TermId = value));
                                field.AddAttribute(11, "ValueExpression", (Expression<Func<int?>>)(() => selectedBatch.TermId));
                                field.CloseComponent();
                            }));
                            group.CloseComponent();
                        }));
                        items.CloseComponent();
                    }));
                    body.AddAttribute(5, "FormButtons", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<FormButtonsComponent>(0);
                        // Forced to false so the post form stays submittable whatever the cascaded
                        // isReadonly is.
                        buttons.AddAttribute(1, "isReadonly", false);
                        // Cancel closes the panel without sending anything.
                        buttons.AddAttribute(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
                        buttons.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Cancel panel, shown in place of the grid after HandleCancelBatchClick.
        if (showCancelBatch)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "py-4");
            builder.OpenComponent<TelerikCard>(20);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "span");
                    header.AddAttribute(1, "class", "h5");
                    header.OpenComponent<TelerikFontIcon>(2);
                    header.AddAttribute(3, "Icon", (FontIcon?)FontIcon.Cancel);
                    header.CloseComponent();
                    header.AddContent(4, "  ");
                    header.AddContent(5, _loc["CANCEL_BATCH"].Value);
                    header.CloseElement();
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h5");
                    header.AddContent(8, "\u00A0 ");
                    header.AddContent(9, selectedBatch!.Id.ToString("000000"));
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(0);
                    body.AddAttribute(1, "Model", selectedBatch);
                    // This form declares no validator, so every submit reaches
                    // HandleCancelSelectedBatch.
                    body.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleCancelSelectedBatch));
                    body.AddAttribute(3, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormItem>(0);
                        items.AddAttribute(1, "Template", (RenderFragment)(field =>
                        {
                            field.OpenElement(0, "span");
                            field.AddContent(1, _loc["THE_BATCH_AND_ALL_DETAIL_TRANSACTIONS_WILL_BE_CANCELED"].Value);
                            field.CloseElement();
                        }));
                        items.CloseComponent();
                    }));
                    body.AddAttribute(4, "FormButtons", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<FormButtonsComponent>(0);
                        // The submit button takes the error color on this cancel confirmation.
                        buttons.AddAttribute(1, "PrimaryButtonThemeColor", "error");
                        // Hard-coded text. Unlike the other captions, it is not passed through the
                        // localizer.
                        buttons.AddAttribute(2, "SaveButtonText", "Continue - Cancel Batch");
                        // Forced to false as in the post form, so a read-only user is not blocked
                        // at the confirmation buttons.
                        buttons.AddAttribute(3, "isReadonly", false);
                        buttons.AddAttribute(4, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
                        buttons.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Closes the padded outer div opened before the three branches.
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // Blazor renders once at the first incomplete await, so the spinner turned on inside
        // ShowSummaryItem is visible while the batch loads.
        await ShowSummaryItem(BatchId);
        // Must run after ShowSummaryItem, which fills selectedBatch. The batch's current late-fee
        // type id goes into the lookup, then only charge types ("C") are kept, sorted by name, for
        // the late-fee combo.
        var tranTypesData = await _transactionTypeService.GetListAsync(true, selectedBatch!.LateFeeTransactionTypeId);
        chargeTypesList = tranTypesData
                .Where(w => w.ChargeOrPayment == "C")
                .OrderBy(o => o.Name)
                .ToList();
    }

    /// <summary>
    /// Reloads the batch and its details from the API and rebuilds the grid state. It also closes
    /// any open post or cancel panel first.
    /// </summary>
    private async Task ShowSummaryItem(int id)
    {
        // Clearing both flags first means every reload ends on the grid view.
        showCancelBatch = false;
        showPostBatch = false;
        // LocalizedString converts implicitly to its string value here.
        loaderText = _loc["LOADING"];

        loaderVisible = true;
        // GetFromJsonAsync throws HttpRequestException on a non-success status, so a failed load
        // exits the method at this call.
        selectedBatch = await _httpClientFactory.CreateClient("StudentAccountsAPI")
            .GetFromJsonAsync<StatementProcessingSummaryModel>($"StatementGenerationProcess/Summaries/{id}/Details");

        // Builds a new list instance so the grid sees a new Data reference and rerenders.
        _detailData = new(selectedBatch!.Details);
        _detailData.ForEach(item =>
        {
            // OkToPostAmount is derived, not loaded: Balance when the row is marked to post,
            // otherwise 0. For example, a balance of 120.50 marked to post gives 120.50; unmarked
            // gives 0.
            item.OkToPostAmount = item.IsOkToPost ? item.Balance : 0;
        });

        // The pager appears only when there are more than 15 rows, the default page size. With 15
        // or fewer, all rows fit on one page.
        pageable = _detailData.Count > 15;

        // In-cell editing is on only while the batch is "O". Any other status makes the grid
        // read-only.
        gridEditMode = selectedBatch!.StatusCode == "O" ? GridEditMode.Incell : GridEditMode.None;
        // Terms are reloaded on every refresh. They feed the term combo on the post form.
        termList = await _termService.GetListAsync(true, null);
        // Cleared only after both requests finish, so the spinner also covers the terms load.
        loaderVisible = false;
        gridRef?.Rebind();
    }

    private async Task HandleRefreshClick()
    {
        // Reloads using the id from the route.
        await ShowSummaryItem(BatchId);
    }

    /// <summary>
    /// The student id comes from the clicked row's StudentId.
    /// </summary>
    private void HandleDetailItemClick(int id)
    {
        // false means in-app navigation without a full page reload.
        _navigationManager.NavigateTo($"students/{id}/account", false);
    }

    /// <summary>
    /// Sends the cancel for the whole batch. On success it reloads and returns to the list. On
    /// failure it shows the server's message and leaves the cancel panel open.
    /// </summary>
    private async Task HandleCancelSelectedBatch()
    {
        // Stops before any request when no batch is loaded. This warning text is not localized.
        if (selectedBatch == null)
        {
            notifier!.ShowWarning("Batch Id not found");
            return;
        }

        // Holds the status so the local model can be restored if the server rejects the cancel.
        string saveStatus = selectedBatch.StatusCode;
        // "X" is the status sent to mark the batch canceled. The whole batch model goes in the
        // PUT.
        selectedBatch.StatusCode = "X";
        // DateCompleted records the local time together with its UTC offset.
        selectedBatch.DateCompleted = DateTimeOffset.Now;

        // PutAsJsonAsync does not throw on an error status, so the result is checked through
        // IsSuccessStatusCode below.
        var response = await _httpClientFactory.CreateClient("StudentAccountsAPI")
            .PutAsJsonAsync($"StatementGenerationProcess/Summaries/{selectedBatch.Id}", selectedBatch);

        if (response.IsSuccessStatusCode)
        {
            notifier!.ShowSuccess(_loc["BATCH_CANCELED"]);
            // Reloads before leaving the page so local state matches the server. The navigation
            // then returns to the batch list.
            await ShowSummaryItem(selectedBatch.Id);
            showCancelBatch = false;
            _navigationManager.NavigateTo($"/studentaccounts/statementprocessing", false);
        }
        else
        {
            // Restores only StatusCode. DateCompleted keeps the value set above.
            selectedBatch.StatusCode = saveStatus;
            // The response body is shown as detail text next to the localized failure caption.
            string msg = await response.Content.ReadAsStringAsync();
            notifier!.ShowError(_loc["CANCEL_BATCH_FAILED"], msg);
        }
    }

    private void HandleGoBackClick()
    {
        // Returns to the batch list route. Nothing pending is sent.
        _navigationManager.NavigateTo($"/studentaccounts/statementprocessing", false);
    }

    private async Task HandleSelectAllClick()
    {
        await UpdateAllDetailItems(true);
    }

    private async Task HandleClearAllClick()
    {
        await UpdateAllDetailItems(false);
    }

    /// <summary>
    /// Sets or clears the post flag on every row and recomputes OkToPostAmount to match. Then it
    /// sends all rows in one PUT.
    /// </summary>
    private async Task UpdateAllDetailItems(bool setOkToPay)
    {
        // Rows change in place before the request. The grid can already show the new flags while
        // the PUT runs, because Blazor renders at the first await.
        foreach (var item in _detailData)
        {
            item.IsOkToPost = setOkToPay;
            // For example, a row with Balance 75.00 gets an OkToPostAmount of 75.00 when set and 0
            // when cleared.
            item.OkToPostAmount = setOkToPay ? item.Balance : 0;
        }

        // Wraps a copy of the row list, so reassigning _detailData later does not change what was
        // sent.
        var items = new SaveInfo<List<StatementProcessingDetailModel>>(new List<StatementProcessingDetailModel>(_detailData));

        var response = await _httpClientFactory.CreateClient("StudentAccountsAPI")
            .PutAsJsonAsync($"StatementGenerationProcess/Summaries/{selectedBatch!.Id}/Details", items);
        if (response.IsSuccessStatusCode)
        {
            notifier!.ShowSuccess(_loc["TRANSACTIONS_UPDATED"]);
            // Replaces the grid data with a new list so the grid rerenders. On failure the local
            // flags keep the values set above.
            _detailData = new(items.Data);
        }
        else
        {
            string msg = await response.Content.ReadAsStringAsync();
            notifier!.ShowError(_loc["UPDATE_FAILED"], msg);
        }
    }

    /// <summary>
    /// Builds the report route from the batch id and the statement id. For example, batch 42 with
    /// statement 7 goes to /studentaccounts/statementprocessing/42/report/7.
    /// </summary>
    private void HandlePrintReportClick(int id)
    {
        if (selectedBatch == null)
        {
            return;
        }

        _navigationManager.NavigateTo($"/studentaccounts/statementprocessing/{selectedBatch.Id}/report/{id}", false);
    }

    /// <summary>
    /// The statement column calls this only for rows with a nonzero request id. For example,
    /// student 10 with request 3 gives /students/10/documentrequests/3.
    /// </summary>
    public async Task HandleViewDocumentationRequestReport(StatementProcessingDetailModel item)
    {
        if (selectedBatch == null)
        {
            return;
        }

        var url = $"/students/{item.StudentId}/documentrequests/{item.DocumentationRequestId}";
        // Opens the document request in a new browser tab through window.open, leaving this page
        // in place.
        await JsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    /// <summary>
    /// The toolbar enables this only for status "C". It returns early when no batch is loaded.
    /// </summary>
    private async Task HandlePostPdfClick()
    {
        if (selectedBatch == null)
        {
            return;
        }

        // Sends the whole batch model. Success or failure is reported only through the notifier.
        var response = await _httpClientFactory.CreateClient("StudentAccountsAPI")
            .PostAsJsonAsync($"StatementGenerationProcess/Summaries/{selectedBatch.Id}/PostToPortal", selectedBatch);

        if (response.IsSuccessStatusCode)
        {
            notifier!.ShowSuccess(_loc["DOCUMENTS_POSTED_TO_PORTAL"]);
        }
        else
        {
            string msg = await response.Content.ReadAsStringAsync();
            notifier!.ShowError(_loc["POST_TO_PORTAL_FAILED"], msg);
        }
    }

    /// <summary>
    /// Opens the post form with the transaction date defaulted to today. That date is used for late
    /// fees.
    /// </summary>
    private void HandlePostBatchClick()
    {
        // Returns without opening the form when there is no batch to post.
        if (selectedBatch == null)
        {
            return;
        }

        // Closing the cancel panel first keeps the two panels exclusive.
        showCancelBatch = false;
        showPostBatch = true;
        // Overwrites any transaction date loaded with the batch each time the form opens.
        selectedBatch!.TransactionDate = DateOnly.FromDateTime(DateTime.Now);
    }

    /// <summary>
    /// Has no null check. The button that calls it is enabled only when selectedBatch is non-null
    /// with status "O" or "N".
    /// </summary>
    private void HandleCancelBatchClick()
    {
        showPostBatch = false;
        showCancelBatch = true;
    }

    /// <summary>
    /// Closes either confirmation panel, which brings the grid back without reloading.
    /// </summary>
    private void HandleCancelActionClick()
    {
        // Form edits are not reverted here. Values entered in the post form stay on selectedBatch
        // until the next reload, and TransactionDate is reset to today when the form reopens.
        showPostBatch = false;
        showCancelBatch = false;
    }

    /// <summary>
    /// Submits the post form. On success it reloads, which returns to the grid with editing off. On
    /// failure it shows the server's message and leaves the form open.
    /// </summary>
    private async Task HandlePostSelectedBatch()
    {
        if (selectedBatch == null)
        {
            notifier!.ShowWarning("Batch Id not found");
            return;
        }

        // A fresh model carries only the fields the post needs, with status "P". Other fields of
        // selectedBatch are not part of this request.
        var batchPosting = new StatementProcessingSummaryModel()
        {
            Id = selectedBatch.Id,
            ReferenceNumber = selectedBatch.ReferenceNumber,
            LateFeeTransactionTypeId = selectedBatch.LateFeeTransactionTypeId,
            StatusCode = "P",
            TransactionDate = selectedBatch.TransactionDate,
            DateCompleted = DateTimeOffset.Now,
            TermId = selectedBatch.TermId
        };

        string saveStatus = batchPosting.StatusCode;

        // Uses the same summary endpoint as cancel. The bodies differ in StatusCode: "P" here and
        // "X" for cancel.
        var response = await _httpClientFactory.CreateClient("StudentAccountsAPI")
            .PutAsJsonAsync($"StatementGenerationProcess/Summaries/{selectedBatch.Id}", batchPosting);

        if (response.IsSuccessStatusCode)
        {
            // The caption reports that the post request was submitted. The batch status comes from
            // the reload that follows.
            notifier!.ShowSuccess(_loc["BATCH_POST_REQUEST_SUBMITTED"]);
            // Reloads so the grid reflects the new status. That also switches editing off, since
            // the status is no longer "O".
            await ShowSummaryItem(batchPosting.Id);
            showPostBatch = false;
        }
        else
        {
            batchPosting.StatusCode = saveStatus;
            string msg = await response.Content.ReadAsStringAsync();
            notifier!.ShowError(_loc["BATCH_POST_REQUEST_FAILED"], msg);
        }
    }

    /// <summary>
    /// Handles a saved in-cell edit. args.Item is the grid's edited copy, and the matching row in
    /// _detailData is found by BatchDetailId.
    /// </summary>
    private async Task UpdateItem(GridCommandEventArgs args)
    {
        // args.Item holds the edited values. The cast assumes it is a
        // StatementProcessingDetailModel.
        var argItem = args.Item as StatementProcessingDetailModel;
        // Looks the row up by BatchDetailId. If ids repeat, only the first match is updated.
        var item = _detailData.FirstOrDefault(w => w.BatchDetailId == argItem.BatchDetailId);
        // Old values are kept so the row can be rolled back if the PUT fails.
        decimal? saveLateFee = item.LateFeeAmount;
        item.LateFeeAmount = argItem.LateFeeAmount;

        // Balance is saved the same way as the late fee, so both amounts can be restored together.
        decimal saveBalance = item.Balance;
        item.Balance = argItem.Balance;

        // Copied before the amount below so that OkToPostAmount follows the new flag. For example,
        // flag true with Balance 50.00 gives 50.00.
        item.IsOkToPost = argItem.IsOkToPost;
        // Kept in step with the post flag, as everywhere else: the Balance if posting, otherwise
        // 0.
        item.OkToPostAmount = item.IsOkToPost ? item.Balance : 0;

        // Sends only the changed row.
        var items = new SaveInfo<List<StatementProcessingDetailModel>>(new List<StatementProcessingDetailModel>() { item });

        // Sends through the same details endpoint as the bulk update.
        var response = await _httpClientFactory.CreateClient("StudentAccountsAPI")
            .PutAsJsonAsync($"StatementGenerationProcess/Summaries/{selectedBatch!.Id}/Details", items);

        if (response.IsSuccessStatusCode)
        {
            // Only a late-fee change sets the edited flag. A balance change alone leaves it false.
            // Saving again with the same late fee clears it.
            item.IsTransactionEdited = item.LateFeeAmount != saveLateFee;
            // Shown only after the server accepts the row. The grid keeps the in-place values
            // already written to the row.
            notifier!.ShowSuccess(_loc["TRANSACTION_UPDATED"]);
        }
        else
        {
            // Restores the row's late fee and balance and recomputes OkToPostAmount from them.
            // IsOkToPost keeps the edited value.
            item.LateFeeAmount = saveLateFee;
            item.Balance = saveBalance;
            item.OkToPostAmount = item.IsOkToPost ? item.Balance : 0;
            // The server's response body becomes the error detail.
            string msg = await response.Content.ReadAsStringAsync();
            notifier!.ShowError(_loc["UPDATE_FAILED"], msg);
        }
    }
}
