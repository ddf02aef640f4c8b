/*
 * Loads one registration billing batch and its detail rows from the "StudentAccountsAPI" HTTP
 * client, using the BatchId route value, and shows them in a Telerik grid. From that grid the user
 * can edit single rows, override row exceptions, select or clear all rows, set the description of
 * every row of one transaction type, and post or cancel the batch. BuildRenderTree builds the
 * whole view by hand with RenderTreeBuilder, and the showPostBatch and showCancelBatch flags
 * switch the page between the grid card, the post form and the cancel form. The handlers change
 * component fields such as _detailData and selectedBatch and rely on Blazor re-rendering after
 * each event to show the change. ShowSummaryItem is the one load path, used on initialization, on
 * refresh and after a post or cancel; from the server data it recomputes each row's
 * OkToPostAmount, whether the grid pages and whether rows can be edited.
 */
namespace WelreVio.Sis.StudentAccounts.Components.RegistrationBilling
{
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
    using WelreVio.Web.Shared.Framework;
    using WelreVio.Web.Shared.StudentAccounts;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using System.Linq.Expressions;
    using System.Net.Http.Json;
    using Telerik.Blazor.Components;
    using Telerik.Blazor;
    using Telerik.FontIcons;

#pragma warning disable 1591

    /// <summary>
    /// Routable page component. The int route constraint means a non-numeric segment never reaches
    /// this page. All sequence numbers passed to the builder below are fixed literals, and Blazor
    /// matches frames between renders by them, so any frame added later needs its own unused
    /// literal rather than a computed or reused one.
    /// </summary>
    [Route("/studentaccounts/registrationbilling/{BatchId:int}")]
    public class RegistrationBillingBatchDetail : ComponentBase
    {
        // Internal properties
        private List<RegistrationBillingDetailModel> _detailData { get; set; } = new List<RegistrationBillingDetailModel>();
        /// <summary>
        /// Holds the grid's current selection. Because the grid uses single selection it has at
        /// most one row, and HandleSelectedItemsChanged reads only its first element.
        /// </summary>
        private IEnumerable<RegistrationBillingDetailModel> _gridSelectedItems { get; set; } = Enumerable.Empty<RegistrationBillingDetailModel>();
        /// <summary>
        /// Batch summary returned by the server. Its StatusCode decides which toolbar buttons are
        /// enabled, whether the processing notice shows and whether rows can be edited. The same
        /// object is the model of both the post form and the cancel form, so edits made in those
        /// forms land directly on it.
        /// </summary>
        private RegistrationBillingSummaryModel selectedBatch { get; set; } = new RegistrationBillingSummaryModel();
        /// <summary>
        /// Filled in OnInitializedAsync with the codes "T" and "D". The post form's radio group
        /// writes the chosen code into selectedBatch.TransactionDateOption, and the date picker is
        /// enabled only while "D" is chosen.
        /// </summary>
        private List<SelectOptionModel> dateOptions { get; set; } = new List<SelectOptionModel>();
        /// <summary>
        /// Set by the reference capture when the grid renders, and null before that.
        /// ShowSummaryItem first runs from OnInitializedAsync, before any render, which is why it
        /// calls Rebind through the null-conditional operator.
        /// </summary>
        private TelerikGrid<RegistrationBillingDetailModel>? gridRef { get; set; } = null!;

        /// <summary>
        /// The handlers set at most one of showCancelBatch and showPostBatch at a time. While
        /// either is true, BuildRenderTree drops the grid card and renders the matching form card
        /// in its place.
        /// </summary>
        private bool showCancelBatch { get; set; } = false;
        private bool showPostBatch { get; set; } = false;
        /// <summary>
        /// Set by ShowSummaryItem: paging is on only when there are more than 15 rows.
        /// </summary>
        private bool pageable { get; set; } = false;
        /// <summary>
        /// Starts at 15, the first entry in _gridPageSizes. PageSizeChanged writes the user's
        /// choice back here, so the next render passes it to the grid again instead of resetting
        /// it.
        /// </summary>
        private int pageSize { get; set; } = 15;
        /// <summary>
        /// ShowSummaryItem sets Incell only while the batch status is "O" and None otherwise. None
        /// also hides the Edit, Update and Cancel commands and the override buttons in the detail
        /// rows, because those check for Incell.
        /// </summary>
        private GridEditMode gridEditMode { get; set; } = GridEditMode.Incell;

        /// <summary>
        /// Expression-bodied, so every read builds a new list that is handed to the pager settings.
        /// </summary>
        private List<int?> _gridPageSizes => new List<int?>() { 15, 30, 50, 100, null };

        /// <summary>
        /// Bound from the {BatchId:int} route segment. It is read in OnInitializedAsync and again
        /// on each refresh click.
        /// </summary>
        [Parameter]
        public int BatchId { get; set; }

        //Cascaded from parent
        [CascadingParameter]
        public NotificationComponent? notifier { get; set; }

        /// <summary>
        /// Cascaded boolean. When true, the toolbar hides the post, cancel, select, clear and batch
        /// edit buttons, and the grid hides its edit commands and override buttons, whatever the
        /// batch status is.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }
        /// <summary>
        /// loaderVisible and loaderText drive the TelerikLoaderContainer overlay. ShowSummaryItem
        /// and UpdateAllDetailItems set the text first and then show the overlay while their
        /// request runs.
        /// </summary>
        private bool loaderVisible { get; set; } = false;
        private string loaderText { get; set; } = string.Empty;
        /// <summary>
        /// Controls the batch edit dialog. HandleShowBatchEdit sets it, and the dialog's Close
        /// button, its VisibleChanged callback and a save that passes validation clear it.
        /// </summary>
        bool _batchEditVisible { get; set; } = false;
        /// <summary>
        /// Rebuilt each time the dialog opens, with one entry per distinct TransactionTypeId among
        /// the loaded rows.
        /// </summary>
        private List<TransactionTypeListModel> _trxTypesList { get; set; } = new List<TransactionTypeListModel>();
        /// <summary>
        /// Zero means no transaction type is chosen, and HandleSaveBatchEdit refuses to save while
        /// it is zero.
        /// </summary>
        private int _selectedTrxTypeId { get; set; } = 0;
        private string _selectedDescription { get; set; } = string.Empty;
        /// <summary>
        /// Starts as a bare instance and is replaced by the reference capture when the dialog
        /// renders. TransactionTypeChangedHandler calls Refresh on this reference.
        /// </summary>
        private TelerikDialog _telerikDialogRef { get; set; } = new TelerikDialog();
        

        // External services
        [Inject]
        private NavigationManager _navigationManager { get; set; } = null!;

        /// <summary>
        /// Supplies every visible string by resource key. The one exception is the literal
        /// save-button text on the cancel form.
        /// </summary>
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        /// <summary>
        /// Every server call creates the named client "StudentAccountsAPI" and uses URLs relative
        /// to it, under RegistrationBillingProcess/Summaries/{batch id}.
        /// </summary>
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; } = null!;

        /// <summary>
        /// Renders the loader overlay first, outside the padded container. It then renders the grid
        /// card when neither flag is set, or else the post or cancel card. The dialog is added on
        /// every render, and its Visible parameter alone decides whether it is shown.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikLoaderContainer>(0);
            builder.AddComponentParameter(1, "Size", "md");
            builder.AddComponentParameter(2, "Visible", loaderVisible);
            builder.AddComponentParameter(3, "ThemeColor", "primary");
            builder.AddComponentParameter(4, "OverlayThemeColor", "dark");
            builder.AddComponentParameter(5, "LoaderPosition", LoaderPosition.Start);
            builder.AddComponentParameter(6, "Text", loaderText);
            builder.AddComponentParameter(7, "LoaderType", LoaderType.InfiniteSpinner);
            builder.CloseComponent();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "p-4");

            // The grid card leaves the tree completely while a form is shown. When the form
            // closes, the grid is built again as a new instance and gridRef is captured again.
            if (!showPostBatch && !showCancelBatch)
            {
                BuildBatchDetailCard(builder);
            }

            if (showPostBatch)
            {
                BuildPostBatchCard(builder);
            }

            if (showCancelBatch)
            {
                BuildCancelBatchCard(builder);
            }

            // Added even when hidden, so opening the dialog only needs _batchEditVisible to
            // change.
            BuildBatchEditDialog(builder);

            builder.CloseElement();
        }

        /// <summary>
        /// Builds the main card: a header with the batch number and status, a processing notice for
        /// some statuses, and the grid in the card body.
        /// </summary>
        private void BuildBatchDetailCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "py-4");
            builder.OpenComponent<TelerikCard>(13);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(15);
                card.AddAttribute(16, "ChildContent", (RenderFragment)(header =>
                {
                    if (selectedBatch is not null)
                    {
                        header.OpenElement(17, "span");
                        header.AddAttribute(18, "class", "h5");
                        header.AddContent(19, _loc["REGISTRATION_BILLING"]);
                        header.AddContent(20, " ");
                        header.AddContent(21, _loc["BATCH_NUMBER"]);
                        header.AddContent(22, " ");
                        // Zero-pads the id to eight digits; for example, Id 42 is shown as
                        // "00000042".
                        header.AddContent(23, selectedBatch.Id.ToString("00000000"));
                        header.CloseElement();
                        header.AddMarkupContent(25, "<span class=\"h5\"> &nbsp;  </span>");
                        header.OpenElement(26, "span");
                        header.AddAttribute(27, "class", "h5");
                        header.AddContent(28, _loc["STATUS"]);
                        header.AddContent(29, " ");
                        header.AddContent(30, selectedBatch.StatusName);
                        header.CloseElement();
                    }
                }));
                card.CloseComponent();

                // The notice shows for status "P" or "N". HandlePostSelectedBatch sends "P", so
                // after a successful post and reload the notice appears if the server reports that
                // status.
                if (selectedBatch.StatusCode == "P" || selectedBatch.StatusCode == "N")
                {
                    card.OpenComponent<TelerikCard>(31);
                    card.AddAttribute(32, "ChildContent", (RenderFragment)(processingCard =>
                    {
                        processingCard.OpenComponent<CardHeader>(33);
                        processingCard.AddAttribute(34, "ChildContent", (RenderFragment)(header =>
                        {
                            header.OpenElement(35, "span");
                            header.AddAttribute(36, "class", "h6");
                            header.OpenComponent<Telerik.Blazor.Components.Common.Icon.TelerikIcon>(37);
                            header.AddComponentParameter(38, "Size", "md");
                            header.AddComponentParameter(39, "Icon", FontIcon.InfoCircle);
                            header.CloseComponent();
                            header.AddContent(40, " \u00A0 ");
                            header.AddContent(41, _loc["BACKGROUND_PROCESSING_IN_PROGRESS"]);
                            header.CloseElement();
                        }));
                        processingCard.CloseComponent();

                        processingCard.OpenComponent<CardBody>(43);
                        processingCard.AddAttribute(44, "ChildContent", (RenderFragment)(body =>
                        {
                            body.OpenElement(45, "p");
                            body.AddAttribute(46, "style", "padding-left: 1rem;");
                            body.OpenElement(47, "span");
                            body.AddAttribute(48, "class", "h6");
                            body.AddContent(49, _loc["REGBILLING_PROCESSING_MESSAGE"]);
                            body.CloseElement();
                            body.CloseElement();
                        }));
                        processingCard.CloseComponent();
                    }));
                    card.CloseComponent();
                }

                card.OpenComponent<CardTitle>(50);
                card.CloseComponent();

                card.OpenComponent<CardBody>(52);
                // The method group is converted to a RenderFragment, so BuildDetailGrid runs with
                // the card body's builder each time the body renders.
                card.AddAttribute(53, "ChildContent", (RenderFragment)BuildDetailGrid);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Configures the grid over _detailData, with sorting, grouping, resizing, reordering,
        /// filter menus, single selection, in-cell editing, Excel export, a sum aggregate, a
        /// toolbar, columns and an expandable detail row per item.
        /// </summary>
        private void BuildDetailGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<RegistrationBillingDetailModel>>(54);
            builder.AddComponentParameter(55, "Sortable", true);
            builder.AddComponentParameter(56, "Groupable", true);
            builder.AddComponentParameter(57, "Resizable", true);
            builder.AddComponentParameter(58, "Pageable", pageable);
            builder.AddComponentParameter(59, "EditMode", gridEditMode);
            // Handlers that replace _detailData with a new list depend on this parameter being
            // read again on the next render, which happens after each handled event.
            builder.AddComponentParameter(60, "Data", _detailData);
            builder.AddComponentParameter(61, "SelectedItems", _gridSelectedItems);
            // A change of selection goes through HandleSelectedItemsChanged, which expands the
            // detail row of a selected row that has exceptions.
            builder.AddComponentParameter(62, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<RegistrationBillingDetailModel>>(this, HandleSelectedItemsChanged));
            builder.AddComponentParameter(63, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(64, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(65, "Reorderable", true);
            // Runs UpdateItem when an in-cell edit is committed with the Update command.
            builder.AddComponentParameter(66, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateItem));
            builder.AddComponentParameter(67, "PageSize", pageSize);
            // Writing the new size back to pageSize keeps the pager's choice across re-renders.
            builder.AddComponentParameter(68, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => pageSize = value));
            builder.AddAttribute(69, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(70);
                settings.AddComponentParameter(71, "InputType", PagerInputType.Input);
                settings.AddComponentParameter(72, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            // Sets the export used by the toolbar's ExcelExport command button. AllPages makes the
            // export take every row, not just the current page.
            builder.AddAttribute(73, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(74);
                export.AddComponentParameter(75, "FileName", "studentfirst-regbilling-export");
                export.AddComponentParameter(76, "AllPages", true);
                export.CloseComponent();
            }));
            // Sums OkToPostAmount, which ShowSummaryItem and the edit handlers keep equal to
            // TrxAmount for rows marked to post and zero for the rest. The amount column's footers
            // read this sum, so the total shows only the money that would be posted.
            builder.AddAttribute(77, "GridAggregates", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(78);
                aggregates.AddComponentParameter(79, "Field", "OkToPostAmount");
                aggregates.AddComponentParameter(80, "Aggregate", GridAggregateType.Sum);
                aggregates.CloseComponent();
            }));
            builder.AddAttribute(81, "GridToolBarTemplate", (RenderFragment)BuildGridToolBar);
            // Shown in place of rows when _detailData is empty.
            builder.AddAttribute(149, "NoDataTemplate", (RenderFragment)(noData =>
            {
                noData.OpenElement(150, "span");
                noData.AddContent(151, _loc["NO_ENTRIES_FOUND_TO_BILL"]);
                noData.CloseElement();
            }));
            builder.AddAttribute(152, "GridColumns", (RenderFragment)BuildGridColumns);
            // Gives each row an expandable detail area, built by BuildDetailRow for that row.
            builder.AddAttribute(299, "DetailTemplate", (RenderFragment<RegistrationBillingDetailModel>)(item => detail => BuildDetailRow(detail, item)));
            // Captures the grid so ShowSummaryItem can rebind it and HandleSelectedItemsChanged
            // can read and set its state.
            builder.AddComponentReferenceCapture(315, value => gridRef = (TelerikGrid<RegistrationBillingDetailModel>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the toolbar: the back button, the editing buttons when not read-only, and then,
        /// after a spacer, the print, export, search and refresh controls.
        /// </summary>
        private void BuildGridToolBar(RenderTreeBuilder toolbar)
        {
            toolbar.OpenComponent<TelerikButton>(82);
            toolbar.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGoBackClick));
            toolbar.AddComponentParameter(84, "Icon", FontIcon.ArrowLeft);
            toolbar.AddAttribute(85, "ChildContent", (RenderFragment)(button => button.AddContent(86, _loc["BACK_TO_LIST"])));
            toolbar.CloseComponent();

            // Read-only users see only the back button on the left side.
            if (!isReadonly)
            {
                toolbar.AddMarkupContent(87, "<span>&nbsp;  </span>");

                toolbar.OpenComponent<TelerikButton>(88);
                toolbar.AddComponentParameter(89, "Icon", FontIcon.Check);
                // Posting is enabled only for status "O".
                toolbar.AddComponentParameter(90, "Enabled", selectedBatch is not null && selectedBatch.StatusCode == "O");
                toolbar.AddComponentParameter(91, "Title", _loc["COMPLETE_AND_POST_THIS_BATCH"].Value);
                toolbar.AddComponentParameter(92, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePostBatchClick));
                toolbar.AddAttribute(93, "ChildContent", (RenderFragment)(button => button.AddContent(94, _loc["POST_BATCH"])));
                toolbar.CloseComponent();

                toolbar.OpenComponent<TelerikButton>(96);
                toolbar.AddComponentParameter(97, "Icon", FontIcon.Cancel);
                // Cancel, Select All, Clear All and Batch Edit are enabled for status "O" or "N".
                // With "N", gridEditMode is None, so these bulk actions work even though single
                // rows cannot be edited.
                toolbar.AddComponentParameter(98, "Enabled", selectedBatch is not null && (selectedBatch.StatusCode == "O" || selectedBatch.StatusCode == "N"));
                toolbar.AddComponentParameter(99, "Title", _loc["CANCEL_THIS_BATCH"].Value);
                toolbar.AddComponentParameter(100, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelBatchClick));
                toolbar.AddAttribute(101, "ChildContent", (RenderFragment)(button => button.AddContent(102, _loc["CANCEL_BATCH"])));
                toolbar.CloseComponent();

                toolbar.AddMarkupContent(104, "<span>&nbsp;  </span>");

                // Calls HandleSelectAllClick, which asks the server to mark every row to post.
                toolbar.OpenComponent<TelerikButton>(105);
                toolbar.AddComponentParameter(106, "Icon", FontIcon.CheckboxChecked);
                toolbar.AddComponentParameter(107, "Enabled", selectedBatch is not null && (selectedBatch.StatusCode == "O" || selectedBatch.StatusCode == "N"));
                toolbar.AddComponentParameter(108, "Title", _loc["SELECT_POST_ALL"].Value);
                toolbar.AddComponentParameter(109, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSelectAllClick));
                toolbar.AddAttribute(110, "ChildContent", (RenderFragment)(button => button.AddContent(111, _loc["SELECT_ALL"])));
                toolbar.CloseComponent();

                // Calls HandleClearAllClick, which asks the server to unmark every row.
                toolbar.OpenComponent<TelerikButton>(113);
                toolbar.AddComponentParameter(114, "Icon", FontIcon.Checkbox);
                toolbar.AddComponentParameter(115, "Enabled", selectedBatch is not null && (selectedBatch.StatusCode == "O" || selectedBatch.StatusCode == "N"));
                toolbar.AddComponentParameter(116, "Title", _loc["CLEAR_ALL_ITEMS"].Value);
                toolbar.AddComponentParameter(117, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClearAllClick));
                toolbar.AddAttribute(118, "ChildContent", (RenderFragment)(button => button.AddContent(119, _loc["CLEAR_ALL"])));
                toolbar.CloseComponent();

                toolbar.OpenComponent<TelerikButton>(121);
                toolbar.AddComponentParameter(122, "Icon", FontIcon.Pencil);
                toolbar.AddComponentParameter(123, "Enabled", selectedBatch is not null && (selectedBatch.StatusCode == "O" || selectedBatch.StatusCode == "N"));
                toolbar.AddComponentParameter(124, "Title", _loc["BATCH_EDIT"].Value);
                toolbar.AddComponentParameter(125, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleShowBatchEdit));
                toolbar.AddAttribute(126, "ChildContent", (RenderFragment)(button => button.AddContent(127, _loc["BATCH_EDIT"])));
                toolbar.CloseComponent();
            }

            // The k-toolbar-spacer span pushes the controls after it to the far side of the
            // toolbar.
            toolbar.AddMarkupContent(128, "<span class=\"k-toolbar-spacer\"></span>");

            toolbar.OpenComponent<TelerikButton>(129);
            toolbar.AddComponentParameter(130, "ButtonType", ButtonType.Button);
            // Navigates to this batch's report page. The handler does nothing while selectedBatch
            // is null.
            toolbar.AddComponentParameter(131, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePrintReportClick));
            toolbar.AddAttribute(132, "ChildContent", (RenderFragment)(button =>
            {
                button.AddMarkupContent(133, "<i style=\"color: cadetblue;\" class=\"far fa-file-alt\"></i> ");
                button.AddContent(134, _loc["PRINT"]);
            }));
            toolbar.CloseComponent();

            // The grid runs its Excel export, as set in GridExport, when this command button is
            // clicked.
            toolbar.OpenComponent<GridCommandButton>(136);
            toolbar.AddComponentParameter(137, "Command", "ExcelExport");
            toolbar.AddAttribute(138, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(139, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            toolbar.CloseComponent();

            // Searches the grid rows; the 200 ms debounce waits for typing to pause before
            // filtering.
            toolbar.OpenComponent<GridSearchBox>(141);
            toolbar.AddComponentParameter(142, "DebounceDelay", 200);
            toolbar.CloseComponent();

            // Has no Command, so clicking it only runs HandleRefreshClick, which reloads the batch
            // from the server.
            toolbar.OpenComponent<GridCommandButton>(144);
            toolbar.AddComponentParameter(145, "Title", _loc["REFRESH"].Value);
            toolbar.AddComponentParameter(146, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            toolbar.AddAttribute(147, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(148, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            toolbar.CloseComponent();
        }

        /// <summary>
        /// Declares the columns. Only Description, the amount and the post flag are editable, and
        /// each of those supplies its own display and editor templates.
        /// </summary>
        private void BuildGridColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<GridColumn>(153);
            columns.AddComponentParameter(154, "Editable", false);
            columns.AddComponentParameter(155, "Field", "Fullname");
            columns.AddComponentParameter(156, "Title", _loc["STUDENT_NAME"].Value);
            // The grid passes each row as an object, so the template casts it back to the model.
            // The name button navigates by StudentId, not by the StudentIdentifier shown in the
            // next column.
            columns.AddAttribute(157, "Template", (RenderFragment<object>)(context => cell =>
            {
                RegistrationBillingDetailModel item = context as RegistrationBillingDetailModel;
                cell.OpenElement(158, "span");
                cell.OpenElement(159, "button");
                cell.AddAttribute(160, "style", "cursor: pointer; white-space: nowrap;");
                cell.AddAttribute(161, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemClick(item.StudentId)));
                cell.AddAttribute(162, "class", "btn btn-link");
                cell.AddContent(163, item.Fullname);
                cell.CloseElement();
                cell.CloseElement();
            }));
            columns.CloseComponent();

            // This and the next five columns are fixed read-only fields. CheckBoxList filters let
            // the user tick from the column's values, while the student number column uses the
            // plain filter menu.
            columns.OpenComponent<GridColumn>(165);
            columns.AddComponentParameter(166, "Editable", false);
            columns.AddComponentParameter(167, "Field", "StudentIdentifier");
            columns.AddComponentParameter(168, "Title", _loc["STUDENT_NUMBER"].Value);
            columns.AddComponentParameter(169, "FilterMenuType", FilterMenuType.Menu);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(171);
            columns.AddComponentParameter(172, "Editable", false);
            columns.AddComponentParameter(173, "Field", "StatusName");
            columns.AddComponentParameter(174, "Title", _loc["STUDENT_STATUS"].Value);
            columns.AddComponentParameter(175, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(177);
            columns.AddComponentParameter(178, "Editable", false);
            columns.AddComponentParameter(179, "Field", "ProgramName");
            columns.AddComponentParameter(180, "Title", _loc["PROGRAM"].Value);
            columns.AddComponentParameter(181, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(183);
            columns.AddComponentParameter(184, "Editable", false);
            columns.AddComponentParameter(185, "Field", "CampusName");
            columns.AddComponentParameter(186, "Title", _loc["CAMPUS"].Value);
            columns.AddComponentParameter(187, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(189);
            columns.AddComponentParameter(190, "Editable", false);
            columns.AddComponentParameter(191, "Field", "TransactionType");
            columns.AddComponentParameter(192, "Title", _loc["TYPE"].Value);
            columns.AddComponentParameter(193, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(195);
            columns.AddComponentParameter(196, "Editable", false);
            columns.AddComponentParameter(197, "Field", "TermName");
            columns.AddComponentParameter(198, "Title", _loc["TERMNAME"].Value);
            columns.CloseComponent();

            // The editor passes the row's TransactionTypeId to TransactionDescriptionComponent.
            // DescriptionChanged writes the result into the edited item, and UpdateItem later
            // reads it from args.Item.
            columns.OpenComponent<GridColumn>(200);
            columns.AddComponentParameter(201, "Editable", true);
            columns.AddComponentParameter(202, "Field", "Description");
            columns.AddComponentParameter(203, "Title", _loc["DESCRIPTION"].Value);
            columns.AddAttribute(204, "Template", (RenderFragment<object>)(context => cell =>
            {
                RegistrationBillingDetailModel item = context as RegistrationBillingDetailModel;
                cell.OpenElement(205, "span");
                cell.AddContent(206, item.Description);
                cell.CloseElement();
            }));
            columns.AddAttribute(207, "EditorTemplate", (RenderFragment<object>)(editContext => editor =>
            {
                RegistrationBillingDetailModel item = editContext as RegistrationBillingDetailModel;
                editor.OpenComponent<TransactionDescriptionComponent>(208);
                editor.AddComponentParameter(209, "TransactionTypeId", (int?)item.TransactionTypeId);
                editor.AddComponentParameter(210, "Title", _loc["DESCRIPTION"].Value);
                editor.AddComponentParameter(211, "ShowTitle", false);
                editor.AddComponentParameter(212, "Description", item.Description);
                editor.AddComponentParameter(213, "DescriptionChanged", EventCallback.Factory.Create<string>(this, (string value) => item.Description = value));
                editor.CloseComponent();
            }));
            columns.CloseComponent();

            // The column is bound to OkToPostAmount, so filtering, sorting and the footer sums use
            // that field, while the cell shows TrxAmount. For example, rows of 100 marked to post
            // and 50 not marked show $100.00 and $50.00, and the footer shows $100.00 (in a
            // culture with the dollar currency sign).
            columns.OpenComponent<GridColumn>(215);
            columns.AddComponentParameter(216, "Width", "150px");
            columns.AddComponentParameter(217, "Editable", true);
            columns.AddComponentParameter(218, "Field", "OkToPostAmount");
            columns.AddComponentParameter(219, "Title", _loc["AMOUNT"].Value);
            columns.AddAttribute(220, "Template", (RenderFragment<object>)(context => cell =>
            {
                RegistrationBillingDetailModel item = context as RegistrationBillingDetailModel;
                cell.OpenElement(221, "span");
                // "C" formats with the current culture's currency symbol and decimal places.
                cell.AddContent(222, item.TrxAmount.ToString("C"));
                cell.CloseElement();
                // IsTransactionEdited is set by UpdateItem after a saved edit changes the amount.
                // It adds a red marker whose tooltip text comes from AMOUNT_EDITED.
                if (item.IsTransactionEdited)
                {
                    cell.OpenElement(223, "span");
                    cell.AddAttribute(224, "title", _loc["AMOUNT_EDITED"].Value);
                    cell.AddAttribute(225, "style", "color: red;");
                    cell.AddContent(226, " ** ");
                    cell.CloseElement();
                }
            }));
            // Edits TrxAmount with two decimals. OkToPostAmount, and so the footer total, changes
            // only when UpdateItem runs on commit.
            columns.AddAttribute(227, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                RegistrationBillingDetailModel item = context as RegistrationBillingDetailModel;
                editor.OpenComponent<TelerikNumericTextBox<decimal>>(228);
                editor.AddComponentParameter(229, "Decimals", 2);
                editor.AddComponentParameter(230, "Value", item.TrxAmount);
                editor.AddComponentParameter(231, "ValueChanged", EventCallback.Factory.Create<decimal>(this, (decimal value) => item.TrxAmount = value));
                editor.AddComponentParameter(232, "ValueExpression", (Expression<Func<decimal>>)(() => item.TrxAmount));
                editor.CloseComponent();
            }));
            // Group and grid footers both format a sum that may be null; GetValueOrDefault turns a
            // null sum into zero before formatting.
            columns.AddAttribute(233, "GroupFooterTemplate", (RenderFragment<GridGroupTemplateContext>)(context => footer =>
            {
                footer.OpenElement(234, "span");
                footer.AddAttribute(235, "style", "float: right;");
                footer.AddContent(236, context.Sum.GetValueOrDefault().ToString("C"));
                footer.CloseElement();
            }));
            columns.AddAttribute(237, "FooterTemplate", (RenderFragment<FooterTemplateContext>)(context => footer =>
            {
                footer.OpenElement(238, "span");
                footer.AddAttribute(239, "style", "float: right;");
                footer.AddContent(240, context.Sum.GetValueOrDefault().ToString("C"));
                footer.CloseElement();
            }));
            columns.CloseComponent();

            // The display has three states: an exceptions marker for rows with unresolved
            // exceptions, a switch for all other rows, and an extra override label under the
            // switch for rows whose exceptions were overridden.
            columns.OpenComponent<GridColumn>(242);
            columns.AddComponentParameter(243, "Editable", true);
            columns.AddComponentParameter(244, "Field", "IsOkToPost");
            columns.AddComponentParameter(245, "Title", _loc["POST"].Value);
            columns.AddComponentParameter(246, "FilterMenuType", FilterMenuType.CheckBoxList);
            columns.AddAttribute(247, "Template", (RenderFragment<object>)(context => cell =>
            {
                RegistrationBillingDetailModel item = context as RegistrationBillingDetailModel;
                // A row with exceptions that were not overridden shows only the marker, whose
                // tooltip tells the user to expand the row, where the override button lives.
                if (item.HasExceptions && !item.ExceptionOverride)
                {
                    cell.OpenElement(248, "span");
                    cell.AddAttribute(249, "title", _loc["REGBILLING_EXPAND_ROW_MSG"].Value);
                    cell.OpenComponent<TelerikFontIcon>(250);
                    cell.AddComponentParameter(251, "ThemeColor", "error");
                    cell.AddComponentParameter(252, "Icon", FontIcon.ExclamationCircle);
                    cell.CloseComponent();
                    cell.AddContent(253, " ");
                    cell.AddContent(254, _loc["EXCEPTIONS"]);
                    cell.CloseElement();
                }
                else
                {
                    // The switch is disabled, so in display mode it only shows IsOkToPost. Changes
                    // come through the editor, the bulk buttons or the override buttons.
                    cell.OpenComponent<TelerikSwitch<bool>>(255);
                    cell.AddComponentParameter(256, "Enabled", false);
                    cell.AddComponentParameter(257, "Value", item.IsOkToPost);
                    cell.AddComponentParameter(258, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => item.IsOkToPost = value));
                    cell.AddComponentParameter(259, "ValueExpression", (Expression<Func<bool>>)(() => item.IsOkToPost));
                    cell.CloseComponent();
                }

                if (item.HasExceptions && item.ExceptionOverride)
                {
                    cell.OpenElement(260, "div");
                    cell.AddContent(261, _loc["EXCEPTION_OVERRIDE"]);
                    cell.CloseElement();
                }
            }));
            // In edit mode, rows with unresolved exceptions get the same marker, and the early
            // return stops the switch from being added.
            columns.AddAttribute(262, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                RegistrationBillingDetailModel item = context as RegistrationBillingDetailModel;
                if (item.HasExceptions && !item.ExceptionOverride)
                {
                    editor.OpenElement(263, "span");
                    editor.AddAttribute(264, "title", _loc["REGBILLING_EXPAND_ROW_MSG"].Value);
                    editor.OpenComponent<TelerikFontIcon>(265);
                    editor.AddComponentParameter(266, "ThemeColor", "error");
                    editor.AddComponentParameter(267, "Icon", FontIcon.ExclamationCircle);
                    editor.CloseComponent();
                    editor.AddContent(268, " ");
                    editor.AddContent(269, _loc["EXCEPTIONS"]);
                    editor.CloseElement();
                    return;
                }

                editor.OpenComponent<TelerikSwitch<bool>>(270);
                // This line is reached with HasExceptions true only when the exception was
                // overridden, so such rows show a locked switch. Only rows without exceptions can
                // be toggled here.
                editor.AddComponentParameter(271, "Enabled", !item.HasExceptions);
                editor.AddComponentParameter(272, "Value", item.IsOkToPost);
                editor.AddComponentParameter(273, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => item.IsOkToPost = value));
                editor.AddComponentParameter(274, "ValueExpression", (Expression<Func<bool>>)(() => item.IsOkToPost));
                editor.CloseComponent();
            }));
            columns.CloseComponent();

            // The Edit, Update and Cancel commands exist only when the grid is in Incell mode and
            // the user is not read-only. ShowInEdit makes Update and Cancel appear only while a
            // row is being edited.
            columns.OpenComponent<GridCommandColumn>(276);
            columns.AddComponentParameter(277, "Width", "200px");
            columns.AddAttribute(278, "ChildContent", (RenderFragment<object>)(context => commands =>
            {
                if (gridEditMode == GridEditMode.Incell && !isReadonly)
                {
                    commands.OpenComponent<GridCommandButton>(279);
                    commands.AddComponentParameter(280, "Command", "Edit");
                    commands.AddComponentParameter(281, "Icon", FontIcon.Pencil);
                    commands.AddComponentParameter(282, "ThemeColor", "primary");
                    commands.AddAttribute(283, "ChildContent", (RenderFragment)(button => button.AddContent(284, _loc["EDIT"])));
                    commands.CloseComponent();

                    commands.OpenComponent<GridCommandButton>(286);
                    commands.AddComponentParameter(287, "Command", "Save");
                    commands.AddComponentParameter(288, "Icon", FontIcon.Check);
                    commands.AddComponentParameter(289, "ShowInEdit", true);
                    commands.AddAttribute(290, "ChildContent", (RenderFragment)(button => button.AddContent(291, _loc["UPDATE"])));
                    commands.CloseComponent();

                    commands.OpenComponent<GridCommandButton>(293);
                    commands.AddComponentParameter(294, "Command", "Cancel");
                    commands.AddComponentParameter(295, "Icon", FontIcon.Cancel);
                    commands.AddComponentParameter(296, "ShowInEdit", true);
                    commands.AddAttribute(297, "ChildContent", (RenderFragment)(button => button.AddContent(298, _loc["CANCEL"])));
                    commands.CloseComponent();
                }
            }));
            columns.CloseComponent();
        }

        /// <summary>
        /// Fills a row's expandable area. Rows with exceptions get the exception message and, when
        /// editing is allowed, an override or undo button. Other rows get the auto-selected
        /// message.
        /// </summary>
        private void BuildDetailRow(RenderTreeBuilder detail, RegistrationBillingDetailModel item)
        {
            if (item.HasExceptions)
            {
                detail.OpenElement(300, "span");
                detail.OpenElement(301, "span");
                detail.AddContent(302, _loc["REGBILLING_STATUS_EXCEPTION_MESSAGE"]);
                detail.CloseElement();

                // The same Incell and not-read-only check as the command column, so a batch that
                // is not status "O" shows the message but no button.
                if (gridEditMode == GridEditMode.Incell && !isReadonly)
                {
                    // The label shows the action opposite to the current state: Undo Override when
                    // an override is set, and Override otherwise.
                    if (item.ExceptionOverride)
                    {
                        detail.OpenComponent<TelerikButton>(303);
                        detail.AddComponentParameter(304, "ThemeColor", "primary");
                        // SetOverrides receives the StudentId rather than the row, so the change
                        // applies to every row of that student in the batch.
                        detail.AddComponentParameter(305, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SetOverrides(item.StudentId, false); }));
                        detail.AddAttribute(306, "ChildContent", (RenderFragment)(button => button.AddContent(307, _loc["UNDO_OVERRIDE"])));
                        detail.CloseComponent();
                    }
                    else
                    {
                        detail.OpenComponent<TelerikButton>(308);
                        detail.AddComponentParameter(309, "ThemeColor", "primary");
                        detail.AddComponentParameter(310, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SetOverrides(item.StudentId, true); }));
                        detail.AddAttribute(311, "ChildContent", (RenderFragment)(button => button.AddContent(312, _loc["OVERRIDE"])));
                        detail.CloseComponent();
                    }
                }

                detail.CloseElement();
                return;
            }

            // Rows without exceptions fall through to this message.
            detail.OpenElement(313, "span");
            detail.AddContent(314, _loc["REGBILLING_AUTO_SELECTED"]);
            detail.CloseElement();
        }

        /// <summary>
        /// Builds the post form over selectedBatch, with a reference number, a date option and a
        /// transaction date. A valid submit calls HandlePostSelectedBatch, and the form's cancel
        /// button hides the card again.
        /// </summary>
        private void BuildPostBatchCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(316, "div");
            builder.AddAttribute(317, "class", "py-4");
            builder.OpenComponent<TelerikCard>(318);
            builder.AddAttribute(319, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(320);
                card.AddAttribute(321, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(322, "span");
                    header.AddAttribute(323, "class", "h5");
                    header.OpenComponent<TelerikFontIcon>(324);
                    header.AddComponentParameter(325, "Icon", FontIcon.Check);
                    header.CloseComponent();
                    header.AddContent(326, "  ");
                    header.AddContent(327, _loc["POST_BATCH"]);
                    header.CloseElement();
                    header.OpenElement(329, "span");
                    header.AddAttribute(330, "class", "h5");
                    header.AddContent(331, "\u00A0 ");
                    // Pads to six digits here, unlike the eight used in the grid header; for
                    // example, Id 42 shows as "000042".
                    header.AddContent(332, selectedBatch.Id.ToString("000000"));
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(334);
                card.AddAttribute(335, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(336);
                    body.AddComponentParameter(337, "Model", selectedBatch);
                    body.AddComponentParameter(338, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandlePostSelectedBatch));
                    // DataAnnotationsValidator checks the data-annotation attributes on the model,
                    // and OnValidSubmit fires only when they pass. The summary lists any failures.
                    body.AddAttribute(339, "FormValidation", (RenderFragment)(validation =>
                    {
                        validation.OpenComponent<DataAnnotationsValidator>(340);
                        validation.CloseComponent();
                        validation.OpenComponent<TelerikValidationSummary>(342);
                        validation.CloseComponent();
                    }));
                    body.AddAttribute(343, "FormItems", (RenderFragment)(formItems =>
                    {
                        formItems.OpenComponent<FormGroup>(344);
                        formItems.AddComponentParameter(345, "Columns", 4);
                        formItems.AddComponentParameter(346, "ColumnSpacing", "20px");
                        formItems.AddComponentParameter(347, "LabelText", _loc["TRANSACTION_REFERENCE"].Value);
                        formItems.AddAttribute(348, "ChildContent", (RenderFragment)(group =>
                        {
                            group.OpenComponent<FormItem>(349);
                            group.AddComponentParameter(350, "ColSpan", 2);
                            // A FormItem with a Field but no template gets the form's default
                            // editor for ReferenceNumber.
                            group.AddComponentParameter(351, "Field", "ReferenceNumber");
                            group.AddComponentParameter(352, "LabelText", _loc["REFERENCE_NUMBER"].Value);
                            group.CloseComponent();
                        }));
                        formItems.CloseComponent();

                        formItems.OpenComponent<FormGroup>(354);
                        formItems.AddComponentParameter(355, "Columns", 2);
                        formItems.AddComponentParameter(356, "ColumnSpacing", "20px");
                        formItems.AddComponentParameter(357, "LabelText", _loc["TRANSACTION_DATE_OPTIONS"].Value);
                        formItems.AddAttribute(358, "ChildContent", (RenderFragment)(group =>
                        {
                            group.OpenComponent<FormItem>(359);
                            group.AddComponentParameter(360, "Field", "TransactionDateOption");
                            group.AddComponentParameter(361, "LabelText", _loc["DATE_TO_USE"].Value);
                            group.AddAttribute(362, "Template", (RenderFragment)(field =>
                            {
                                // Shows each option's Name and stores its Code, "T" or "D", in
                                // selectedBatch.TransactionDateOption.
                                field.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(363);
                                field.AddComponentParameter(364, "Layout", RadioGroupLayout.Horizontal);
                                field.AddComponentParameter(365, "TextField", "Name");
                                field.AddComponentParameter(366, "ValueField", "Code");
                                field.AddComponentParameter(367, "Data", dateOptions);
                                field.AddComponentParameter(368, "Value", selectedBatch.TransactionDateOption);
                                field.AddComponentParameter(369, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => selectedBatch.TransactionDateOption = value));
                                field.AddComponentParameter(370, "ValueExpression", (Expression<Func<string>>)(() => selectedBatch.TransactionDateOption));
                                field.CloseComponent();
                            }));
                            group.CloseComponent();
                        }));
                        formItems.CloseComponent();

                        formItems.OpenComponent<FormGroup>(372);
                        formItems.AddComponentParameter(373, "Columns", 2);
                        formItems.AddComponentParameter(374, "ColumnSpacing", "20px");
                        formItems.AddComponentParameter(375, "LabelText", _loc["TRANSACTION_DATE"].Value);
                        formItems.AddAttribute(376, "ChildContent", (RenderFragment)(group =>
                        {
                            group.OpenComponent<FormItem>(377);
                            // The picker is enabled only for option "D". With "T" it stays
                            // disabled, but TransactionDate still holds the value
                            // HandlePostBatchClick set, and HandlePostSelectedBatch sends it
                            // anyway.
                            group.AddComponentParameter(378, "Enabled", selectedBatch.TransactionDateOption == "D");
                            group.AddComponentParameter(379, "Field", "TransactionDate");
                            group.AddComponentParameter(380, "LabelText", _loc["TRANSACTION_DATE"].Value);
                            group.AddAttribute(381, "Template", (RenderFragment)(field =>
                            {
                                field.OpenElement(382, "label");
                                field.AddAttribute(383, "for", "TransactionDate");
                                field.AddAttribute(384, "class", "k-label k-form-label");
                                field.AddContent(385, $"{_loc["TRANSACTION_DATE"]}:");
                                field.CloseElement();
                                field.OpenComponent<TelerikDateTimePicker<DateTime?>>(387);
                                // "g" is the short date and short time pattern of the current
                                // culture.
                                field.AddComponentParameter(388, "Format", "g");
                                field.AddComponentParameter(389, "Id", "TransactionDate");
                                field.AddComponentParameter(390, "Value", selectedBatch.TransactionDate);
                                field.AddComponentParameter(391, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => selectedBatch.TransactionDate = value));
                                field.AddComponentParameter(392, "ValueExpression", (Expression<Func<DateTime?>>)(() => selectedBatch.TransactionDate));
                                field.CloseComponent();
                            }));
                            group.CloseComponent();
                        }));
                        formItems.CloseComponent();
                    }));
                    body.AddAttribute(393, "FormButtons", (RenderFragment)(buttons =>
                    {
                        // isReadonly is passed as false, so the buttons show here even for users
                        // whose cascaded isReadonly is true. In the shown code, though, only the
                        // hidden toolbar button opens this card.
                        buttons.OpenComponent<FormButtonsComponent>(394);
                        buttons.AddComponentParameter(395, "isReadonly", false);
                        buttons.AddComponentParameter(396, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
                        buttons.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the cancel confirmation form. It has no validator, so OnValidSubmit runs
        /// HandleCancelSelectedBatch on every submit.
        /// </summary>
        private void BuildCancelBatchCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(397, "div");
            builder.AddAttribute(398, "class", "py-4");
            builder.OpenComponent<TelerikCard>(399);
            builder.AddAttribute(400, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(401);
                card.AddAttribute(402, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(403, "span");
                    header.AddAttribute(404, "class", "h5");
                    header.OpenComponent<TelerikFontIcon>(405);
                    header.AddComponentParameter(406, "Icon", FontIcon.Cancel);
                    header.CloseComponent();
                    header.AddContent(407, "  ");
                    header.AddContent(408, _loc["CANCEL_BATCH"]);
                    header.CloseElement();
                    header.OpenElement(410, "span");
                    header.AddAttribute(411, "class", "h5");
                    header.AddContent(412, "\u00A0 ");
                    header.AddContent(413, selectedBatch.Id.ToString("000000"));
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(415);
                card.AddAttribute(416, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(417);
                    body.AddComponentParameter(418, "Model", selectedBatch);
                    body.AddComponentParameter(419, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleCancelSelectedBatch));
                    body.AddAttribute(420, "FormItems", (RenderFragment)(formItems =>
                    {
                        formItems.OpenComponent<FormItem>(421);
                        formItems.AddAttribute(422, "Template", (RenderFragment)(field =>
                        {
                            field.OpenElement(423, "span");
                            field.AddContent(424, _loc["THE_BATCH_AND_ALL_DETAIL_TRANSACTIONS_WILL_BE_CANCELED"]);
                            field.CloseElement();
                        }));
                        formItems.CloseComponent();
                    }));
                    body.AddAttribute(425, "FormButtons", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<FormButtonsComponent>(426);
                        // The error theme colours the confirm button to mark this as a destructive
                        // action.
                        buttons.AddComponentParameter(427, "PrimaryButtonThemeColor", "error");
                        buttons.AddComponentParameter(428, "SaveButtonText", "Continue - Cancel Batch");
                        buttons.AddComponentParameter(429, "isReadonly", false);
                        buttons.AddComponentParameter(430, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
                        buttons.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the batch edit dialog, where a transaction type is picked and a description is
        /// entered. Confirm calls HandleSaveBatchEdit and Close only hides the dialog.
        /// </summary>
        private void BuildBatchEditDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikDialog>(431);
            builder.AddComponentParameter(432, "Width", "40%");
            builder.AddComponentParameter(433, "Title", _loc["BATCH_EDIT"].Value);
            builder.AddComponentParameter(434, "Visible", _batchEditVisible);
            builder.AddComponentParameter(435, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _batchEditVisible = value));
            builder.AddAttribute(436, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TelerikForm>(437);
                // The form's model is the description string, while the fields inside are bound
                // straight to component fields through their templates.
                content.AddComponentParameter(438, "Model", _selectedDescription);
                content.AddAttribute(439, "FormItems", (RenderFragment)(formItems =>
                {
                    formItems.OpenComponent<FormItem>(440);
                    formItems.AddAttribute(441, "Template", (RenderFragment)(field =>
                    {
                        field.OpenElement(442, "label");
                        field.AddAttribute(443, "for", "trxType");
                        field.AddContent(444, _loc["TRANSACTION_TYPE"]);
                        field.CloseElement();
                        // Lists _trxTypesList by Name and stores the chosen Id in
                        // _selectedTrxTypeId through ValueChanged.
                        field.OpenComponent<TelerikComboBox<TransactionTypeListModel, int>>(446);
                        field.AddComponentParameter(447, "Data", _trxTypesList);
                        field.AddComponentParameter(448, "Id", "trxType");
                        field.AddComponentParameter(449, "TextField", "Name");
                        field.AddComponentParameter(450, "ValueField", "Id");
                        // OnChange refreshes the dialog, so the description component below
                        // re-renders with the newly chosen type id.
                        field.AddComponentParameter(451, "OnChange", EventCallback.Factory.Create<object>(this, TransactionTypeChangedHandler));
                        field.AddComponentParameter(452, "Value", _selectedTrxTypeId);
                        field.AddComponentParameter(453, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => _selectedTrxTypeId = value));
                        field.AddComponentParameter(454, "ValueExpression", (Expression<Func<int>>)(() => _selectedTrxTypeId));
                        field.CloseComponent();
                    }));
                    formItems.CloseComponent();

                    formItems.OpenComponent<FormItem>(456);
                    formItems.AddAttribute(457, "Template", (RenderFragment)(field =>
                    {
                        field.OpenComponent<TransactionDescriptionComponent>(458);
                        // Passes the chosen type, or zero before a type is picked, to the
                        // description component, which is bound to _selectedDescription.
                        field.AddComponentParameter(459, "TransactionTypeId", (int?)_selectedTrxTypeId);
                        field.AddComponentParameter(460, "Title", _loc["DESCRIPTION"].Value);
                        field.AddComponentParameter(461, "Description", _selectedDescription);
                        field.AddComponentParameter(462, "DescriptionChanged", EventCallback.Factory.Create<string>(this, (string value) => _selectedDescription = value));
                        field.CloseComponent();
                    }));
                    formItems.CloseComponent();
                }));
                // An empty FormButtons fragment leaves the form without buttons of its own; the
                // dialog's Confirm and Close buttons act instead.
                content.AddAttribute(463, "FormButtons", (RenderFragment)(buttons => { }));
                content.CloseComponent();
            }));
            builder.AddAttribute(464, "DialogButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(465);
                buttons.AddComponentParameter(466, "ThemeColor", "primary");
                buttons.AddComponentParameter(467, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSaveBatchEdit));
                buttons.AddAttribute(468, "ChildContent", (RenderFragment)(button => button.AddContent(469, _loc["CONFIRM"])));
                buttons.CloseComponent();

                buttons.OpenComponent<TelerikButton>(471);
                // Hides the dialog and keeps the entered values; HandleShowBatchEdit clears them
                // the next time the dialog opens.
                buttons.AddComponentParameter(472, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _batchEditVisible = false));
                buttons.AddAttribute(473, "ChildContent", (RenderFragment)(button => button.AddContent(474, _loc["CLOSE"])));
                buttons.CloseComponent();
            }));
            // Captures the rendered dialog so TransactionTypeChangedHandler can refresh it.
            builder.AddComponentReferenceCapture(475, value => _telerikDialogRef = (TelerikDialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the date options before the first load, because the post form reads them.
        /// OnInitializedAsync runs once per component instance, so later changes to BatchId are
        /// loaded only by a refresh.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            dateOptions = new List<SelectOptionModel>()
                          {
                                new SelectOptionModel() { Code = "T", Name = _loc["TRANSACTION_PERIOD_START_DATE"] },
                                new SelectOptionModel() { Code = "D", Name = _loc["DATE_ENTERED_HERE"] }
                          };

            await ShowSummaryItem(BatchId);
        }


        /// <summary>
        /// Reloads the batch summary and its rows, closes any open form card, and recomputes the
        /// derived grid state. It shows the loader while the request runs.
        /// </summary>
        private async Task ShowSummaryItem(int id)
        {
            showCancelBatch = false;
            showPostBatch = false;
            loaderText = _loc["LOADING"];
            loaderVisible = true;

            // GetFromJsonAsync throws on a non-success status code, so the lines after it run only
            // when the summary loads.
            this.selectedBatch = await _httpClientFactory.CreateClient("StudentAccountsAPI").GetFromJsonAsync<RegistrationBillingSummaryModel?>($"RegistrationBillingProcess/Summaries/{id}/Details");
            // Copies Details into a new list, which gives the grid a new list reference on the
            // next render.
            _detailData = new List<RegistrationBillingDetailModel>(selectedBatch.Details);
            // Derives each row's posting amount. For example, a row with TrxAmount 125.50 and
            // IsOkToPost true gets 125.50, and the same row with IsOkToPost false gets 0.
            _detailData.ForEach(item => item.OkToPostAmount = item.IsOkToPost ? item.TrxAmount : decimal.Zero);

            // Fifteen rows fit the default page, so paging stays off; sixteen or more rows turn it
            // on.
            pageable = (_detailData.Count > 15);
            // Only status "O" allows in-cell editing; any other status makes the grid and detail
            // rows read-only.
            gridEditMode = selectedBatch.StatusCode == "O" ? GridEditMode.Incell : GridEditMode.None;

            loaderVisible = false;
            // Rebind makes an already rendered grid process the data again. On the first load
            // gridRef is still null and nothing is called.
            gridRef?.Rebind();
        }

        /// <summary>
        /// Reloads the same batch from the server, which replaces any local row state.
        /// </summary>
        private async Task HandleRefreshClick()
        {
            await ShowSummaryItem(BatchId);
        }

        /// <summary>
        /// Stores the new selection. When the selected row has exceptions, its detail row is
        /// expanded so the override button is visible.
        /// </summary>
        private async Task HandleSelectedItemsChanged(IEnumerable<RegistrationBillingDetailModel> selectedItems)
        {
            _gridSelectedItems = selectedItems;
            if (!_gridSelectedItems.Any())
                return;

            RegistrationBillingDetailModel item = _gridSelectedItems.First();
            if (item.HasExceptions)
            {
                // Replacing ExpandedItems with a one-row list also collapses any other expanded
                // rows.
                var state = gridRef.GetState();
                state.ExpandedItems = new List<RegistrationBillingDetailModel>() {item};
                await gridRef.SetStateAsync(state);
            }
        }

        /// <summary>
        /// The path has no leading slash, so NavigationManager resolves it against the app's base
        /// URI.
        /// </summary>
        private void HandleDetailItemClick(int id)
        {

            _navigationManager.NavigateTo($"students/{id}/account");
        }

        /// <summary>
        /// Sets or clears the exception override on every row of one student, updates those rows
        /// locally, and sends only those rows to the Overrides endpoint.
        /// </summary>
        private async Task SetOverrides(int studentId, bool setValue)
        {
            HttpClient httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");

            List<RegistrationBillingDetailModel> itemList = new List<RegistrationBillingDetailModel>();

            // A student can have several rows in a batch, and all of them change together.
            foreach (RegistrationBillingDetailModel item in _detailData.Where(w => w.StudentId == studentId))
            {
                item.ExceptionOverride = setValue;
                // IsOkToPost follows the override, so overriding marks the student's rows to post
                // and undoing unmarks them. OkToPostAmount is recomputed from the new flag.
                item.IsOkToPost = setValue;
                item.OkToPostAmount = item.IsOkToPost ? item.TrxAmount : decimal.Zero;

                itemList.Add(item);
            }

            // The request body wraps only this student's rows, not the whole batch.
            HttpResponseMessage responseMessage = await httpClient.PutAsJsonAsync($"RegistrationBillingProcess/Summaries/{selectedBatch.Id}/Overrides", new DataRequest<List<RegistrationBillingDetailModel>>(itemList));

            if (responseMessage.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["TRANSACTION_OVERRIDE_S_UPDATED"]);

            }
            else
            {
                string errResponse = await responseMessage.Content.ReadAsStringAsync();

                notifier.ShowError(_loc["OVERRIDE_UPDATE_FAILED"], errResponse);
            }
        }

        /// <summary>
        /// Cancels the batch by setting status "X" and a completion time on selectedBatch and
        /// sending the whole summary. On success it reloads and then returns to the batch list.
        /// </summary>
        private async Task HandleCancelSelectedBatch()
        {
            var currentSummaryItem = selectedBatch;
            if (currentSummaryItem is null)
            {
                notifier.ShowWarning($"Batch Id not found");
                return;
            }

            // Keeps the previous status so it can be put back if the server rejects the request.
            var saveStatus = currentSummaryItem.StatusCode;

            // These changes are made on the shared selectedBatch object itself, so the page shows
            // them at once, before the server answers.
            currentSummaryItem.StatusCode = "X";
            currentSummaryItem.DateCompleted = DateTimeOffset.Now;

            HttpResponseMessage responseMessage = await _httpClientFactory.CreateClient("StudentAccountsAPI").PutAsJsonAsync($"RegistrationBillingProcess/Summaries/{selectedBatch.Id}", currentSummaryItem);

            if (responseMessage.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["BATCH_CANCELED"]);
                // Reloads before navigating, and the navigation then leaves this page for the
                // list.
                await ShowSummaryItem(currentSummaryItem.Id);

                showCancelBatch = false;
                _navigationManager.NavigateTo("/studentaccounts/registrationbilling");
            }
            else
            {
                // Restores only the status on failure. The cancel card is hidden, so the grid
                // returns along with the error message.
                currentSummaryItem.StatusCode = saveStatus;
                showCancelBatch = false;
                string errResponse = await responseMessage.Content.ReadAsStringAsync();

                notifier.ShowError(_loc["CANCEL_BATCH_FAILED"], errResponse);
            }
        }

        private void HandleGoBackClick()
        {
            _navigationManager.NavigateTo("/studentaccounts/registrationbilling");
        }

        /// <summary>
        /// Marks every row to post; the work is done in UpdateAllDetailItems.
        /// </summary>
        private async Task HandleSelectAllClick()
        {
            await UpdateAllDetailItems(true);
        }

        /// <summary>
        /// Unmarks every row; the work is done in UpdateAllDetailItems.
        /// </summary>
        private async Task HandleClearAllClick()
        {
            await UpdateAllDetailItems(false);
        }

        /// <summary>
        /// Asks the server to mark or unmark every row of the batch, and on success swaps in local
        /// copies that carry the same change. On failure the shown rows are not touched.
        /// </summary>
        private async Task UpdateAllDetailItems(bool setOkToPay)
        {
            loaderText = _loc["UPDATING"];
            loaderVisible = true;

            try
            {
                // The flags are changed on copies so that, until the server agrees, the grid keeps
                // showing the old values.
                List<RegistrationBillingDetailModel> cloneItems = CloneTheCollection(_detailData);
                foreach (RegistrationBillingDetailModel item in cloneItems)
                {
                    item.IsOkToPost = setOkToPay;
                    item.OkToPostAmount = setOkToPay ? item.TrxAmount : decimal.Zero;
                }

                HttpClient httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");

                HttpResponseMessage responseMessage;
                if (setOkToPay)
                {
                    // The body carries only the batch id; the SelectAll and ClearAll endpoints
                    // apply the change to the rows on the server.
                    responseMessage = await httpClient.PutAsJsonAsync($"RegistrationBillingProcess/Summaries/{selectedBatch.Id}/SelectAll", new BatchId<int>(selectedBatch.Id));
                }
                else
                {
                    responseMessage = await httpClient.PutAsJsonAsync($"RegistrationBillingProcess/Summaries/{selectedBatch.Id}/ClearAll", new BatchId<int>(selectedBatch.Id));
                }

                if (responseMessage.IsSuccessStatusCode)
                {
                    notifier.ShowSuccess(_loc["TRANSACTIONS_UPDATED"]);

                    // Replaces the grid's list with the changed copies, so the footer sum now
                    // reflects all rows or none.
                    _detailData = cloneItems;
                }
                else
                {
                    string errResponse = await responseMessage.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["UPDATE_FAILED"], errResponse);
                }
            }
            finally
            {
                // Hides the loader even if the request throws.
                loaderVisible = false;
            }
        }

        /// <summary>
        /// Opens the report page for the loaded batch.
        /// </summary>
        private void HandlePrintReportClick()
        {
            if (selectedBatch is null)
            {
                return;
            }

            _navigationManager.NavigateTo($"/studentaccounts/registrationbilling/{selectedBatch.Id}/report");
        }

        /// <summary>
        /// Opens the post card and closes the cancel card, so at most one form is shown.
        /// </summary>
        private void HandlePostBatchClick()
        {
            if (selectedBatch is null)
            {
                return;
            }

            showCancelBatch = false;
            showPostBatch = true;
            // Sets the transaction date to the current local time as the default. The post form
            // shows and sends this value unless the user changes it.
            selectedBatch.TransactionDate = DateTime.Now;
        }

        /// <summary>
        /// Opens the cancel card and closes the post card.
        /// </summary>
        private void HandleCancelBatchClick()
        {
            showPostBatch = false;
            showCancelBatch = true;
        }

        /// <summary>
        /// Used by the cancel button of both forms; it returns to the grid card without reloading.
        /// </summary>
        private void HandleCancelActionClick()
        {
            showPostBatch = false;
            showCancelBatch = false;
        }

        /// <summary>
        /// Requests posting by sending a new summary with status "P" and the form's reference and
        /// date fields. On success it reloads, and the reload shows the processing notice if the
        /// server reports that status.
        /// </summary>
        private async Task HandlePostSelectedBatch()
        {
            var currentSummaryItem = selectedBatch;
            if (currentSummaryItem is null)
            {
                notifier.ShowWarning($"Batch Id not found");
                return;
            }

            var saveStatus = currentSummaryItem.StatusCode;

            // Only the fields listed here are sent. Details and the other summary fields keep the
            // defaults of a new model.
            RegistrationBillingSummaryModel summaryModel = new RegistrationBillingSummaryModel
            {
                Id = selectedBatch.Id,
                ReferenceNumber = selectedBatch.ReferenceNumber,
                StatusCode = "P",
                TransactionDate = selectedBatch.TransactionDate,
                TransactionDateOption = selectedBatch.TransactionDateOption,
                DateCompleted = DateTimeOffset.Now
            };

            HttpResponseMessage responseMessage = await _httpClientFactory.CreateClient("StudentAccountsAPI").PutAsJsonAsync($"RegistrationBillingProcess/Summaries/{selectedBatch.Id}", summaryModel);

            if (responseMessage.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["BATCH_POST_REQUEST_SUBMITTED"]);
                // Reloading also closes the post card through ShowSummaryItem.
                await ShowSummaryItem(summaryModel.Id);
                showPostBatch = false;
            }
            else
            {
                summaryModel.StatusCode = saveStatus;
                string errResponse = await responseMessage.Content.ReadAsStringAsync();
                showPostBatch = false;
                notifier.ShowError(_loc["BATCH_POST_REQUEST_FAILED"], errResponse);
            }
        }

        /// <summary>
        /// Saves one in-cell edit. args.Item may be a different instance from the row held in
        /// _detailData, so the matching row is looked up by BatchDetailId and updated, and the
        /// request is sent for that row alone.
        /// </summary>
        private async Task UpdateItem(GridCommandEventArgs args)
        {
            RegistrationBillingDetailModel item = (RegistrationBillingDetailModel)args.Item;

            //find item in collection with matching id;
            item = _detailData.FirstOrDefault(w => w.BatchDetailId == item.BatchDetailId);

            // Snapshots the row's saved values before they are overwritten, so a failed request
            // can restore them and a successful one can tell whether the amount changed.
            RegistrationBillingDetailModel saveItem = new RegistrationBillingDetailModel { BatchDetailId = item.BatchDetailId, Description = item.Description, TrxAmount = item.TrxAmount, IsOkToPost = item.IsOkToPost };

            // Copies the three editable fields from the edited item onto the row the grid shows.
            item.Description = ((RegistrationBillingDetailModel)args.Item).Description;
            item.TrxAmount = ((RegistrationBillingDetailModel)args.Item).TrxAmount;
            item.IsOkToPost = ((RegistrationBillingDetailModel)args.Item).IsOkToPost;
            // Keeps the posting amount, and so the footer sum, in step with the edited flag and
            // amount.
            item.OkToPostAmount = item.IsOkToPost ? item.TrxAmount : decimal.Zero;

            var items = new List<RegistrationBillingDetailModel>() { item };
            // Sends the one updated row to the Details endpoint, wrapped in a DataRequest.
            HttpResponseMessage responseMessage = await _httpClientFactory.CreateClient("StudentAccountsAPI").PutAsJsonAsync($"RegistrationBillingProcess/Summaries/{selectedBatch.Id}/Details", new DataRequest<List<RegistrationBillingDetailModel>>(items));

            if (responseMessage.IsSuccessStatusCode)
            {
                // For example, changing TrxAmount from 100 to 120 sets the marker, and changing it
                // back from 120 to 100 in a later edit clears it.
                item.IsTransactionEdited = (item.TrxAmount != saveItem.TrxAmount);
                notifier.ShowSuccess(_loc["TRANSACTION_UPDATED"]);
            }
            else
            {
                // Puts the row back to its snapshot values and recomputes its posting amount.
                item.TrxAmount = saveItem.TrxAmount;
                item.IsOkToPost = saveItem.IsOkToPost;
                item.Description = saveItem.Description;
                item.OkToPostAmount = item.IsOkToPost ? item.TrxAmount : decimal.Zero;

                string errResponse = await responseMessage.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["UPDATE_FAILED"], errResponse);
            }
        }

        /// <summary>
        /// Clears the dialog fields, builds the list of transaction types present in the batch, and
        /// opens the dialog.
        /// </summary>
        private void HandleShowBatchEdit()
        {
            _selectedTrxTypeId = 0;
            _selectedDescription = string.Empty;
            // Groups rows by type id and names each group after its first row. For example, rows
            // with type ids 3, 3 and 7 give two entries, 3 and 7.
            _trxTypesList = _detailData.GroupBy(x => x.TransactionTypeId)
                           .Select(y => new TransactionTypeListModel
                           {
                               Id = y.FirstOrDefault()!.TransactionTypeId,
                               Name = y.FirstOrDefault()!.TransactionType
                           })
                           .ToList();

            // When the batch has a single transaction type, it is chosen in advance so the user
            // only needs to enter a description.
            if (_trxTypesList.Count == 1)
            {
                _selectedTrxTypeId = _trxTypesList.First().Id;
            }

            _batchEditVisible = true;
        }

        /// <summary>
        /// Refreshes the dialog after the combo box changes, so the description component
        /// re-renders with the new type id.
        /// </summary>
        private void TransactionTypeChangedHandler(object value)
        {
            _telerikDialogRef.Refresh();
        }

        private void HandleDescriptionChanged(RegistrationBillingDetailModel item, string value)
        {
            item.Description = value;
        }

        /// <summary>
        /// Applies the dialog's description to every row of the chosen transaction type and sends
        /// the rows. The description is checked first and then the type, and each check stops the
        /// save with a warning.
        /// </summary>
        private async Task HandleSaveBatchEdit()
        {
            if (_selectedDescription.IsEmpty())
            {
                notifier.ShowWarning(_loc["DESCRIPTION_REQUIRED"]);
                return;
            }

            if (_selectedTrxTypeId == 0)
            {
                notifier.ShowWarning(_loc["TRANSACTION_TYPE_REQUIRED"]);
                return;
            }

            // Changes are made on copies, so the grid keeps the old descriptions until the server
            // accepts the update.
            var items = CloneTheCollection(_detailData);

            // The dialog closes before the request is sent. Its field values stay as entered
            // whether or not the save succeeds.
            _batchEditVisible = false;

            // Only rows of the chosen type get the new description; the others keep theirs.
            foreach (RegistrationBillingDetailModel item in items)
            {
                if (item.TransactionTypeId == _selectedTrxTypeId)
                {
                    item.Description = _selectedDescription;
                }
            }

            // Every copied row is sent, including rows whose description did not change.
            HttpResponseMessage responseMessage = await _httpClientFactory.CreateClient("StudentAccountsAPI").PutAsJsonAsync($"RegistrationBillingProcess/Summaries/{selectedBatch.Id}/Details", new DataRequest<List<RegistrationBillingDetailModel>>(items));

            if (responseMessage.IsSuccessStatusCode)
            {
                // Replaces the grid's list with the updated copies only after a successful
                // response.
                _detailData = items;

                notifier.ShowSuccess(_loc["TRANSACTION_UPDATED"]);
            }
            else
            {
                string errResponse = await responseMessage.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["UPDATE_FAILED"], errResponse);
            }
        }

        /// <summary>
        /// Copies each row with CloneDetailItem into a new list, so the caller can change the
        /// copies without touching the rows the grid shows. An empty input gives an empty list.
        /// </summary>
        private static List<RegistrationBillingDetailModel> CloneTheCollection(List<RegistrationBillingDetailModel> items)
        {
            List<RegistrationBillingDetailModel> cloneItems = new List<RegistrationBillingDetailModel>();

            foreach (RegistrationBillingDetailModel item in items)
            {
                cloneItems.Add(CloneDetailItem(item));
            }

            return cloneItems;

        }

        /// <summary>
        /// Builds a new row with each listed property copied. Any model property missing from this
        /// list takes its default value in the copy, and because successful bulk updates replace
        /// _detailData with these copies, such a property would then read as its default in the
        /// grid.
        /// </summary>
        private static RegistrationBillingDetailModel CloneDetailItem(RegistrationBillingDetailModel item)
        {
            return new RegistrationBillingDetailModel
            {
                BatchDetailId = item.BatchDetailId,
                Description = item.Description,
                TrxAmount = item.TrxAmount,
                IsOkToPost = item.IsOkToPost,
                CampusName = item.CampusName,
                ExceptionOverride = item.ExceptionOverride,
                HasExceptions = item.HasExceptions,
                IsTransactionEdited = item.IsTransactionEdited,
                OkToPostAmount = item.OkToPostAmount,
                Fullname = item.Fullname,
                ProgramName = item.ProgramName,
                StatusName = item.StatusName,
                StudentIdentifier = item.StudentIdentifier,
                StudentId = item.StudentId,
                TermName = item.TermName,
                TransactionType = item.TransactionType,
                TransactionTypeId = item.TransactionTypeId,
                TermId = item.TermId,
                TrxId = item.TrxId
            };
        }


#pragma warning restore 1591
    }
}
