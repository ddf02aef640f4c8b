/*
 * Lets a user view and edit one payment batch, identified by the route id: its transactions, its
 * exceptions and its default settings, each in a tab. OnInitializedAsync calls RefreshData, which
 * loads the batch summary from the payment batch service. RefreshData then loads the term,
 * payment-type and bank-account lists that feed the settings combo boxes. The whole UI is built by
 * hand in BuildRenderTree, with small helper methods that each open their own render-tree region.
 * Header and toolbar actions navigate to sibling routes, or post, cancel or save the batch through
 * the same service and report the outcome through the cascaded notifier.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.StudentAccounts.Components.BatchPayments
{
    /// <summary>
    /// The int route constraint means only URLs whose last segment parses as an integer reach this
    /// component; that value is bound to id.
    /// </summary>
    [Route("/studentaccounts/transactions/batchpayment/{id:int}")]
    public class AccountBatchPaymentsEdit : ComponentBase
    {
        [Parameter]
        public int id { get; set; } = 0;

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Builds a new list on every read and is passed as the pager's page-size choices; the
        /// first entry, 30, matches the initial pageSize.
        /// </summary>
        private List<int?> _gridPageSizes { get => new() { 30, 50, 100, null }; }
        /// <summary>
        /// Filled by the component reference capture in RenderDetailsGrid, so it stays null until
        /// the details grid has rendered once.
        /// </summary>
        private TelerikGrid<BatchPaymentDetailModel> gridRef { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // The first render happens while this await is pending, which is why Model and the
            // lists below start as empty instances.
            await RefreshData();
        }

        /// <summary>
        /// Replaces Model and every list from fresh service results, in order: the summary first,
        /// because the three lookup calls pass its default ids.
        /// </summary>
        private async Task RefreshData()
        {
            this.Model = await _paymentBatchService.GetBatchPaymentSummaryDetailsAsync(id);
            this.batchPaymentDetails = Model.BatchPaymentDetails.ToList();
            this.batchPaymentExceptions = Model.BatchPaymentExceptions.ToList();
            // The summary's current default term id is passed along with the request for the term
            // list that backs the Default Term combo.
            termsList = await _termService.GetListAsync(true, Model.DefaultTermId);
            var transactionTypes = await _transactionTypeService.GetListAsync(true, Model.DefaultPaymentTypeId);
            // Keeps only transaction types whose ChargeOrPayment equals "P", sorted by Name, so
            // the payment type combo and the description component see just these.
            paymentTypesList = transactionTypes.Where(w => w.ChargeOrPayment == "P").OrderBy(o => o.Name).ToList();
            var bankAccounts = await _bankAccountService.GetListAsync(true, Model.DefaultBankAccountId);
            bankAccountsList = bankAccounts.OrderBy(o => o.Name).ToList();
            // The null-conditional skips Rebind when this runs from OnInitializedAsync before the
            // grid exists; on later runs it makes the grid pick up the new detail list.
            gridRef?.Rebind();
        }

        /// <summary>
        /// Used by the exceptions grid: passes the route to the browser's window.open with the
        /// "_blank" target, so the student's awards page opens in a new tab while this page stays.
        /// </summary>
        private async Task HandleStudentLinkClick(int studentId)
        {
            string route = $"/students/{studentId}/awards";
            await jsRuntime.InvokeVoidAsync("open", route, "_blank");
        }

        private void HandleEditStudentClick(int trxId)
        {
            // Per-transaction edit route under this batch; false keeps it a client-side navigation
            // instead of a full page load.
            _navigationManager.NavigateTo($"/studentaccounts/transactions/batchpayment/{id}/{trxId}", false);
        }

        private void HandleRefreshClick()
        {

        }

        #region Header Buttons

        [Inject]
        private IJSRuntime jsRuntime { get; set; }
        [Inject]
        private ITransactionTypesService _transactionTypeService { get; set; }
        [Inject]
        private IBankAccountsService _bankAccountService { get; set; }
        [Inject]
        private ITermsService _termService { get; set; }
        [Inject]
        private IPaymentBatchesService _paymentBatchService { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// The three "New" handlers below are wired to the Add drop-down items and differ only in
        /// the last route segment under this batch.
        /// </summary>
        private void HandleNewFileImportClick()
        {
            _navigationManager.NavigateTo($"/studentaccounts/transactions/batchpayment/{id}/fileimport", false);
        }

        private void HandleNewStudentGroupClick()
        {
            _navigationManager.NavigateTo($"/studentaccounts/transactions/batchpayment/{id}/studentgroup", false);
        }

        private void HandleNewStudentClick()
        {
            // Uses 0 in the same slot that HandleEditStudentClick fills with a transaction id.
            _navigationManager.NavigateTo($"/studentaccounts/transactions/batchpayment/{id}/0", false);
        }

        /// <summary>
        /// Marks Model as Posted locally, then asks the service to post by Model.Id; on success it
        /// notifies and moves up one route level, otherwise it shows an error and stays on the
        /// page.
        /// </summary>
        private async Task HandlePostBatchClick()
        {
            Model.Status = BatchPaymentSummaryStatusEnum.Posted;
            var result = await _paymentBatchService.PostBatch(Model.Id);
            if (result.IsSuccess)
            {
                notifier.ShowSuccess(_loc["BATCH_POSTED"]);
                WelreVio.Sis.WebApp.Shared.Extensions.NavigationManagerExtensions.NavigateUpOneLevel(_navigationManager);
            }
            else
            {
                notifier.ShowError(_loc["POSTING_FAILED"]);
            }
        }

        private async Task HandleCancelBatchClick()
        {
            // Same flow as posting: local status change first, then the service call, then a
            // notify-and-leave on success or an error toast on failure.
            Model.Status = BatchPaymentSummaryStatusEnum.Canceled;
            var result = await _paymentBatchService.CancelBatch(Model.Id);
            if (result.IsSuccess)
            {
                notifier.ShowSuccess(_loc["BATCH_CANCELED"]);
                WelreVio.Sis.WebApp.Shared.Extensions.NavigationManagerExtensions.NavigateUpOneLevel(_navigationManager);
            }
            else
            {
                notifier.ShowError(_loc["CANCEL_BATCH_FAILED"]);
            }
        }

        /// <summary>
        /// Shared by the header close icon and the toolbar back button.
        /// </summary>
        private void HandleReturnButtonClick()
        {
            WelreVio.Sis.WebApp.Shared.Extensions.NavigationManagerExtensions.NavigateUpOneLevel(_navigationManager);
        }

        #endregion Header Buttons

        #region Details Tab

        /// <summary>
        /// Bound to the details grid's Pageable attribute; nothing else in the component changes
        /// it.
        /// </summary>
        private bool pageable { get; set; } = true;

        private int pageSize { get; set; } = 30;

        /// <summary>
        /// Starts as an empty instance so the first render, which reads BatchName and Status, does
        /// not hit null before RefreshData completes.
        /// </summary>
        private BatchPaymentSummaryModel Model { get; set; } = new();

        /// <summary>
        /// Copied from Model.BatchPaymentDetails by RefreshData and used as the details grid's
        /// Data.
        /// </summary>
        private List<BatchPaymentDetailModel> batchPaymentDetails { get; set; } = new List<BatchPaymentDetailModel>();

        /// <summary>
        /// Copied from Model.BatchPaymentExceptions by RefreshData and used as the exceptions
        /// grid's Data.
        /// </summary>
        private List<BatchPaymentExceptionModel> batchPaymentExceptions { get; set; } = new List<BatchPaymentExceptionModel>();

        private IEnumerable<BatchPaymentDetailModel> selectedDetailItems { get; set; }
            = new List<BatchPaymentDetailModel>();

        /// <summary>
        /// The three lookup lists feed the settings-tab combo boxes, and paymentTypesList also
        /// feeds the description component.
        /// </summary>
        private List<TermListModel> termsList { get; set; } = new List<TermListModel>();
        private List<TransactionTypeListModel> paymentTypesList { get; set; } = new List<TransactionTypeListModel>();
        private List<BankAccountListModel> bankAccountsList { get; set; } = new List<BankAccountListModel>();
        #endregion Details Tab

        #region Setup Tab
        /// <summary>
        /// Runs only on OnValidSubmit of the settings form, so form validation has passed; sends
        /// the whole Model, including combo and description edits written back by their change
        /// callbacks.
        /// </summary>
        private async Task HandleSaveBatchInfo()
        {
            var result = await _paymentBatchService.UpdateBatch(Model);
            if (result.IsSuccess)
            {
                notifier.ShowSuccess(_loc["BATCH_SUMMARY_SAVED"]);
            }
            else
            {
                notifier.ShowError(_loc["SAVE_BATCH_FAILED"]);
            }
        }
        #endregion

        #region Layout

        /// <summary>
        /// Hand-written render tree: a padded div holding a card whose header is RenderCardHeader
        /// and whose body is a tab strip of three tabs. Sequence numbers must stay unique and
        /// stable inside each builder scope so Blazor's diff can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)RenderCardHeader);
                card.CloseComponent();
                card.OpenComponent<CardBody>(6);
                card.AddAttribute(7, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikTabStrip>(8);
                    body.AddAttribute(9, "ChildContent", (RenderFragment)(tabs =>
                    {
                        // Each tab gets its own sequence number, and AddTab opens a region for it,
                        // so the fragments inside can restart their numbering at 0.
                        AddTab(tabs, 10, "TRANSACTIONS", RenderDetailsGrid);
                        AddTab(tabs, 11, "EXCEPTIONS", RenderExceptionsGrid);
                        AddTab(tabs, 12, "BATCH_SETTINGS", RenderSettingsForm);
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            // Defines split-item-format, the class AddDropDownItem puts on each Add drop-down item
            // to give it a fixed 40px row height.
            builder.AddMarkupContent(13, "<style>\n    .split-item-format {\n        height: 40px;\n        vertical-align: middle;\n    }\n</style>");
        }

        /// <summary>
        /// Wrapping the tab in a region gives it a private sequence space, which lets every call
        /// reuse sequences 0 to 2 without colliding with its siblings.
        /// </summary>
        private void AddTab(RenderTreeBuilder builder, int sequence, string titleKey, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TabStripTab>(0);
            // Looks up the localized title at render time; the cast picks the string value out of
            // the LocalizedString.
            builder.AddAttribute(1, "Title", (string)_loc[titleKey]);
            builder.AddAttribute(2, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a right-floated close button that calls HandleReturnButtonClick, then a heading
        /// made of the localized caption, a dash and the batch name, e.g. "Edit Payments Batch -
        /// Spring Deposits".
        /// </summary>
        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "float: right;");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
            builder.AddAttribute(4, "class", "btn btn-link");
            builder.AddAttribute(5, "title", (string)_loc["CLOSE"]);
            builder.AddMarkupContent(6, "<i class=\"fa fa-close\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "h5");
            builder.AddContent(9, (string)_loc["EDIT_PAYMENTS_BATCH"]);
            builder.AddContent(10, " - ");
            builder.AddContent(11, Model.BatchName);
            builder.CloseElement();
        }

        /// <summary>
        /// Details grid bound to batchPaymentDetails, with paging, sorting, grouping, filter menus
        /// and column reorder enabled. Its toolbar, columns, pager settings, export and Amount sum
        /// come from the fragments and helpers below.
        /// </summary>
        private void RenderDetailsGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<BatchPaymentDetailModel>>(0);
            builder.AddAttribute(1, "Pageable", pageable);
            builder.AddAttribute(2, "PageSize", pageSize);
            builder.AddAttribute(3, "Sortable", true);
            builder.AddAttribute(4, "Groupable", true);
            builder.AddAttribute(5, "Resizable", true);
            builder.AddAttribute(6, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(7, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(8, "Reorderable", true);
            builder.AddAttribute(9, "Data", batchPaymentDetails);
            builder.AddAttribute(10, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(11);
                settings.AddAttribute(12, "InputType", PagerInputType.Input);
                settings.AddAttribute(13, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            // Export settings come from AddExcelExport with a fixed file name; the toolbar's
            // ExcelExport command button triggers it.
            builder.AddAttribute(14, "GridExport", (RenderFragment)(export => AddExcelExport(export, "batch-payment-details-export")));
            // Declares the Sum aggregate on Amount; the Amount column's group footer and footer
            // read this sum through their template context.
            builder.AddAttribute(15, "GridAggregates", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(16);
                aggregates.AddAttribute(17, "Field", "Amount");
                aggregates.AddAttribute(18, "Aggregate", GridAggregateType.Sum);
                aggregates.CloseComponent();
            }));
            builder.AddAttribute(19, "GridToolBarTemplate", (RenderFragment)RenderDetailsToolBar);
            builder.AddAttribute(20, "GridColumns", (RenderFragment)RenderDetailsColumns);
            // Captures the rendered grid instance into gridRef so RefreshData can call Rebind
            // later.
            builder.AddComponentReferenceCapture(21, component => gridRef = (TelerikGrid<BatchPaymentDetailModel>)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the details toolbar. The editing controls, the Add drop-down and the Post and
        /// Cancel buttons, are left out when isReadonly is true, and are disabled unless the batch
        /// is Open. Back, export, search and refresh are always present.
        /// </summary>
        private void RenderDetailsToolBar(RenderTreeBuilder builder)
        {
            // Computed on each render, so a status change on Model shows up the next time the
            // toolbar renders.
            var isOpenBatch = Model != null && Model.Status == BatchPaymentSummaryStatusEnum.Open;
            if (!isReadonly)
            {
                builder.OpenComponent<TelerikDropDownButton>(0);
                builder.AddAttribute(1, "Icon", FontIcon.Plus);
                builder.AddAttribute(2, "Enabled", isOpenBatch);
                builder.AddAttribute(3, "Title", (string)_loc["ADD_PAYMENTS"]);
                builder.AddAttribute(4, "DropDownButtonContent", (RenderFragment)(content => content.AddContent(5, (string)_loc["ADD"])));
                builder.AddAttribute(6, "DropDownButtonItems", (RenderFragment)(items =>
                {
                    AddDropDownItem(items, 7, HandleNewStudentClick, "darkgreen", "fas fa-user", "ADD_STUDENT");
                    AddDropDownItem(items, 8, HandleNewStudentGroupClick, "darkblue", "fas fa-users", "ADD_STUDENT_GROUP");
                    AddDropDownItem(items, 9, HandleNewFileImportClick, "darkorange", "fas fa-file-alt", "ADD_FROM_FILE_IMPORT");
                }));
                builder.CloseComponent();
                // Non-breaking spaces add a gap between the drop-down and the back button; the gap
                // is only emitted together with the drop-down.
                builder.AddMarkupContent(10, "<span>&nbsp;  </span>");
            }
            builder.OpenComponent<TelerikButton>(11);
            builder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
            builder.AddAttribute(13, "Icon", FontIcon.ArrowLeft);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(15, (string)_loc["BACK_TO_LIST"])));
            builder.CloseComponent();
            if (!isReadonly)
            {
                AddBatchButton(builder, 16, FontIcon.Check, isOpenBatch, "COMPLETE_AND_POST_THIS_BATCH", HandlePostBatchClick, "POST_BATCH");
                AddBatchButton(builder, 17, FontIcon.Cancel, isOpenBatch, "CANCEL_THIS_BATCH", HandleCancelBatchClick, "CANCEL_BATCH");
            }
            // The shared helper adds the spacer, the Excel export command and the search box under
            // region 18, so its internal sequences restart at 0.
            AddExportAndSearch(builder, 18);
            builder.OpenComponent<GridCommandButton>(19);
            builder.AddAttribute(20, "Title", (string)_loc["REFRESH"]);
            // The GridCommandEventArgs callback is bound to HandleRefreshClick.
            builder.AddAttribute(21, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(23, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one drop-down item inside its own region: a span holding a colored icon and the
        /// localized label. Clicking it runs the given synchronous action, one of the navigation
        /// handlers.
        /// </summary>
        private void AddDropDownItem(RenderTreeBuilder builder, int sequence, Action onClick, string iconColor, string iconClass, string textKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DropDownButtonItem>(0);
            builder.AddAttribute(1, "Class", "split-item-format");
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(4, "span");
                // Color and class are interpolated straight into raw markup, so callers pass fixed
                // literals here.
                content.AddMarkupContent(5, $"<i style=\"color: {iconColor};\" class=\"{iconClass}\"></i> &nbsp;  ");
                content.AddContent(6, (string)_loc[textKey]);
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a region-wrapped toolbar button whose enabled state, localized tooltip and
        /// label, and async click handler are supplied by the caller; used for Post and Cancel.
        /// </summary>
        private void AddBatchButton(RenderTreeBuilder builder, int sequence, FontIcon icon, bool enabled, string titleKey, Func<Task> onClick, string textKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikButton>(0);
            builder.AddAttribute(1, "Icon", icon);
            builder.AddAttribute(2, "Enabled", enabled);
            builder.AddAttribute(3, "Title", (string)_loc[titleKey]);
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, (string)_loc[textKey])));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shared by both grids: a toolbar spacer pushes the Excel export command and the search
        /// box to the far end of the toolbar.
        /// </summary>
        private void AddExportAndSearch(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridCommandButton>(1);
            // The built-in ExcelExport command runs the export configured through the grid's
            // GridExport fragment, so the grid must also declare a GridExcelExport.
            builder.AddAttribute(2, "Command", "ExcelExport");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(4, "i");
                content.AddAttribute(5, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                content.AddAttribute(6, "style", "color: green;");
                content.AddAttribute(7, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.OpenComponent<GridSearchBox>(8);
            // The search box waits 200 ms after the last keystroke before it filters.
            builder.AddAttribute(9, "DebounceDelay", 200);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// AllPages set to true exports every row of the data rather than only the page on screen.
        /// </summary>
        private static void AddExcelExport(RenderTreeBuilder builder, string fileName)
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddAttribute(1, "FileName", fileName);
            builder.AddAttribute(2, "AllPages", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds a plain bound column with a localized title; Width is emitted only when given, so
        /// columns without it take the grid's default sizing.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, string width = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            if (width != null)
            {
                builder.AddAttribute(1, "Width", width);
            }
            builder.AddAttribute(2, "Field", field);
            builder.AddAttribute(3, "Title", (string)_loc[titleKey]);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The first column shows the student name, as an edit link while the batch is Open and as
        /// plain text otherwise. The middle columns come from AddColumn, and the last is a
        /// right-aligned currency Amount column with group and grid footers.
        /// </summary>
        private void RenderDetailsColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Width", "200px");
            builder.AddAttribute(2, "Field", "FullName");
            builder.AddAttribute(3, "Title", (string)_loc["STUDENT_NAME"]);
            builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
            {
                // The grid hands the row as object, so it is cast back to the detail model to read
                // Id and FullName.
                var item = context as BatchPaymentDetailModel;
                // Status is checked per cell at render time, so once a batch is no longer Open the
                // names stop linking to the edit route.
                if (Model.Status == BatchPaymentSummaryStatusEnum.Open)
                {
                    cell.OpenElement(5, "span");
                    cell.AddAttribute(6, "style", "white-space: nowrap;");
                    cell.OpenElement(7, "button");
                    cell.AddAttribute(8, "style", "cursor: pointer;");
                    // The lambda captures this row's item, so each button navigates with its own
                    // transaction id.
                    cell.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleEditStudentClick(item.Id)));
                    cell.AddAttribute(10, "class", "btn btn-link");
                    cell.AddContent(11, item.FullName);
                    cell.CloseElement();
                    cell.CloseElement();
                }
                else
                {
                    cell.OpenElement(12, "span");
                    cell.AddContent(13, item.FullName);
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();
            // Each AddColumn call uses its own region sequence, 14 to 20, after the hand-built
            // name column.
            AddColumn(builder, 14, "StudentIdentifier", "STUDENT_NUMBER", "150px");
            AddColumn(builder, 15, "StatusName", "STATUS");
            AddColumn(builder, 16, "ProgramName", "PROGRAM");
            AddColumn(builder, 17, "CampusName", "CAMPUS");
            AddColumn(builder, 18, "Description", "DESCRIPTION");
            AddColumn(builder, 19, "BankAccountName", "BANK");
            AddColumn(builder, 20, "TermName", "TERM");
            builder.OpenComponent<GridColumn>(21);
            builder.AddAttribute(22, "TextAlign", ColumnTextAlign.Right);
            builder.AddAttribute(23, "Field", "Amount");
            builder.AddAttribute(24, "Title", (string)_loc["AMOUNT"]);
            builder.AddAttribute(25, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as BatchPaymentDetailModel;
                cell.OpenElement(26, "span");
                // The "C" format uses the current culture; an Amount of 1234.5 renders as
                // "$1,234.50" under en-US.
                cell.AddContent(27, detail.Amount.ToString("C"));
                cell.CloseElement();
            }));
            builder.AddAttribute(28, "GroupFooterTemplate", (RenderFragment<GridGroupTemplateContext>)(context => footer =>
            {
                footer.OpenElement(29, "span");
                footer.AddAttribute(30, "style", "float: right;");
                // Sum is nullable; GetValueOrDefault turns a missing sum into 0, which formats as
                // "$0.00" under en-US.
                footer.AddContent(31, context.Sum.GetValueOrDefault().ToString("C"));
                footer.CloseElement();
            }));
            // The grand-total footer shows the Sum of the Amount aggregate across the grid's data,
            // using the same currency formatting as the group footer.
            builder.AddAttribute(32, "FooterTemplate", (RenderFragment<FooterTemplateContext>)(context => footer =>
            {
                footer.OpenElement(33, "span");
                footer.AddAttribute(34, "style", "float: right;");
                footer.AddContent(35, context.Sum.GetValueOrDefault().ToString("C"));
                footer.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Exceptions grid bound to batchPaymentExceptions; it has sorting and reordering but no
        /// paging, grouping or aggregates, and reuses the shared toolbar and export helpers.
        /// </summary>
        private void RenderExceptionsGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<BatchPaymentExceptionModel>>(0);
            builder.AddAttribute(1, "Data", batchPaymentExceptions);
            builder.AddAttribute(2, "Sortable", true);
            builder.AddAttribute(3, "Resizable", true);
            builder.AddAttribute(4, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(5, "Reorderable", true);
            builder.AddAttribute(6, "GridToolBarTemplate", (RenderFragment)(toolbar => AddExportAndSearch(toolbar, 7)));
            builder.AddAttribute(8, "GridExport", (RenderFragment)(export => AddExcelExport(export, "batch-payment-exceptions-export")));
            builder.AddAttribute(9, "GridColumns", (RenderFragment)RenderExceptionsColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Columns for exception rows: identifier, a student-name cell, currency Amount,
        /// description, notes and the exception message.
        /// </summary>
        private void RenderExceptionsColumns(RenderTreeBuilder builder)
        {
            AddColumn(builder, 0, "StudentIdentifier", "STUDENT_IDENTIFIER");
            builder.OpenComponent<GridColumn>(1);
            builder.AddAttribute(2, "Field", "StudentName");
            builder.AddAttribute(3, "Title", (string)_loc["STUDENT_NAME"]);
            builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as BatchPaymentExceptionModel;
                // Only rows with a StudentId get a link that opens the student in a new tab; rows
                // without one show the localized NOT_FOUND text.
                if (item.StudentId.HasValue)
                {
                    cell.OpenElement(5, "button");
                    cell.AddAttribute(6, "title", (string)_loc["SHOW_STUDENT_IN_NEW_TAB"]);
                    // The explicit Func<Task> cast selects the async overload of
                    // EventCallback.Factory.Create, so the returned task from
                    // HandleStudentLinkClick is awaited.
                    cell.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<Task>)(() => HandleStudentLinkClick(item.StudentId.Value))));
                    cell.AddAttribute(8, "class", "btn btn-link");
                    cell.AddAttribute(9, "style", "white-space: nowrap;");
                    cell.AddMarkupContent(10, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
                    cell.AddContent(11, item.StudentName);
                    cell.CloseElement();
                }
                else
                {
                    cell.OpenElement(12, "span");
                    cell.AddContent(13, (string)_loc["NOT_FOUND"]);
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.OpenComponent<GridColumn>(14);
            // Here the grid formats Amount through DisplayFormat with the "c" specifier, rather
            // than a cell template as in the details grid.
            builder.AddAttribute(15, "DisplayFormat", "{0:c}");
            builder.AddAttribute(16, "TextAlign", ColumnTextAlign.Right);
            builder.AddAttribute(17, "Field", "Amount");
            builder.AddAttribute(18, "Title", (string)_loc["AMOUNT"]);
            builder.CloseComponent();
            AddColumn(builder, 19, "Description", "DESCRIPTION");
            AddColumn(builder, 20, "Notes", "NOTES");
            AddColumn(builder, 21, "Message", "EXCEPTION");
        }

        /// <summary>
        /// Settings form bound directly to Model. Its field items cover batch name, reference, date
        /// and amount, its combo items write edits back into Model through callbacks, and a valid
        /// submit calls HandleSaveBatchInfo.
        /// </summary>
        private void RenderSettingsForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(0);
            builder.AddAttribute(1, "Model", Model);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveBatchInfo));
            builder.AddAttribute(3, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(4);
                // Lays the group's items out in two columns with 18px spacing.
                items.AddAttribute(5, "Columns", 2);
                items.AddAttribute(6, "ColumnSpacing", "18px");
                items.AddAttribute(7, "LabelText", (string)_loc["DETAIL_TRANSACTION_DEFAULT_VALUES"]);
                items.AddAttribute(8, "ChildContent", (RenderFragment)(group =>
                {
                    AddFormItem(group, 9, "BatchName", "BATCH_NAME");
                    // Each combo gets the current Model value, a setter lambda that writes the new
                    // value back into Model, and an expression that points the form at the same
                    // property.
                    AddComboFormItem(group, 10, "DefaultTermId", "termId", "/settings/config/{instid}/academics/terms", "DEFAULT_TERM",
                        termsList, Model.DefaultTermId, value => Model.DefaultTermId = value, () => Model.DefaultTermId);
                    AddComboFormItem(group, 11, "DefaultPaymentTypeId", "chargeType", "/settings/config/{instid}/studentaccounts/transactioncodes", "DEFAULT_PAYMENT_TYPE",
                        paymentTypesList, Model.DefaultPaymentTypeId, value => Model.DefaultPaymentTypeId = value, () => Model.DefaultPaymentTypeId);
                    AddComboFormItem(group, 12, "DefaultBankAccountId", "bankAccount", "/settings/config/{instid}/studentaccounts/bankaccounts", "BANK_ACCOUNT",
                        bankAccountsList, Model.DefaultBankAccountId, value => Model.DefaultBankAccountId = value, () => Model.DefaultBankAccountId);
                    group.OpenComponent<FormItem>(13);
                    group.AddAttribute(14, "Field", "Description");
                    group.AddAttribute(15, "LabelText", (string)_loc["DEFAULT_DESCRIPTION"]);
                    group.AddAttribute(16, "Template", (RenderFragment)(template =>
                    {
                        template.OpenComponent<TransactionDescriptionComponent>(17);
                        // Receives the current default payment type and the filtered list, so
                        // changing the payment type combo re-renders this component with the new
                        // id.
                        template.AddAttribute(18, "TransactionTypeId", Model.DefaultPaymentTypeId);
                        template.AddAttribute(19, "TransactionTypeList", paymentTypesList);
                        template.AddAttribute(20, "Title", (string)_loc["DEFAULT_DESCRIPTION"]);
                        template.AddAttribute(21, "Description", Model.Description);
                        // Writes the edited description back into Model, which is what
                        // HandleSaveBatchInfo sends.
                        template.AddAttribute(22, "DescriptionChanged", EventCallback.Factory.Create<string>(this, value => Model.Description = value));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();
                    AddFormItem(group, 23, "ReferenceNumber", "DEFAULT_REF");
                    AddFormItem(group, 24, "TransactionDate", "DEFAULT_TRANSACTION_DATE");
                    AddFormItem(group, 25, "DefaultAmount", "DEFAULT_AMOUNT");
                }));
                items.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Plain form item bound by field name, with a localized label in its own region; the
        /// editor is left to the form.
        /// </summary>
        private void AddFormItem(RenderTreeBuilder builder, int sequence, string field, string labelKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "LabelText", (string)_loc[labelKey]);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds a form item whose template is a SetupLabel followed by a nullable-int combo box.
        /// TItem must expose Name and Id properties, because the combo reads its text and value
        /// from fields with those names.
        /// </summary>
        private void AddComboFormItem<TItem>(RenderTreeBuilder builder, int sequence, string field, string inputId, string setupRoute, string labelKey,
            List<TItem> data, int? value, Action<int?> valueChanged, Expression<Func<int?>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "Template", (RenderFragment)(template =>
            {
                template.OpenComponent<SetupLabel>(3);
                // The label's For matches the combo's Id below, tying the two together in the
                // page.
                template.AddAttribute(4, "For", inputId);
                template.AddAttribute(5, "Route", setupRoute);
                template.AddAttribute(6, "Name", (string)_loc[labelKey]);
                template.CloseComponent();
                template.OpenComponent<TelerikComboBox<TItem, int?>>(7);
                template.AddAttribute(8, "Data", data);
                template.AddAttribute(9, "Id", inputId);
                template.AddAttribute(10, "TextField", "Name");
                template.AddAttribute(11, "ValueField", "Id");
                // Value, ValueChanged and ValueExpression together do what @bind-Value would: the
                // callback updates Model, and the expression lets the form's validation find the
                // bound property.
                template.AddAttribute(12, "Value", value);
                // Created against this component, so each selection triggers a re-render that
                // passes the updated Model value back in.
                template.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<int?>(this, valueChanged));
                template.AddAttribute(14, "ValueExpression", valueExpression);
                template.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        #endregion Layout
    }
}
