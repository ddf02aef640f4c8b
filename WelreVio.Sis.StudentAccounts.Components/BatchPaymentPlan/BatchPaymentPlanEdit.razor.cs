/*
 * Shows one payment-plan batch, picked by the integer in the route, as a summary header above a
 * grid of its per-student detail rows. The user can flip each row's post flag, edit a row's plan
 * terms, post the batch or cancel it. Every change goes through IPaymentPlanBatchesService, and
 * most paths end in ShowSummaryItem, which reloads the summary and rows and recomputes paging and
 * edit mode from the batch status. The status held in selectedBatch decides what is live: toolbar
 * actions, post switches and the command column work only while it is Added. The markup is built
 * by hand in BuildRenderTree and its helper render methods.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.StudentAccounts.Components.BatchPaymentPlan
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using global::Microsoft.AspNetCore.Components.Forms;
    using Microsoft.Extensions.Localization;
    using Telerik.Blazor.Components;
    using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.IStudentsService;
    using Telerik.FontIcons;
    using Microsoft.Extensions.Primitives;
    using System.Linq;
    using System.Linq.Expressions;
    using Telerik.Blazor;
    using Telerik.DataSource;
    using Telerik.DataSource.Extensions;
    using global::WelreVio.Sis.WebApp.Shared;
    using global::WelreVio.Sis.WebApp.Shared.Extensions;
    using global::WelreVio.Sis.WebApp.Shared.Models;
    using global::WelreVio.Sis.WebApp.Shared.Models.Academics;
    using global::WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
    using global::WelreVio.Sis.WebApp.Shared.Models.Utilities;
    using global::WelreVio.Sis.WebApp.Shared.Services.Academics;
    using global::WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
    using global::WelreVio.Web.Shared.Framework;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Net.Http;
    using System.Threading.Tasks;
    using WelreVio.Web.Shared;

    /// <summary>
    /// The :int constraint means only an integer segment matches this route. Blazor binds that
    /// segment to BatchId, which every service call below uses as the batch key.
    /// </summary>
    [Route("/studentaccounts/batchpaymentplan/{BatchId:int}")]
    public class BatchPaymentPlanEdit : ComponentBase
    {
        [Inject] private IStudentsService _studentsService { get; set; }
        [Inject] private IPaymentPlanBatchesService _paymentPlanBatchesService { get; set; }
        [Inject] private ITermsService _termService { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// Cascaded from an ancestor. Every success and failure message goes through it, and it is
        /// used without a null check, so one must be supplied.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

        [Parameter] public int BatchId { get; set; }

        /// <summary>
        /// Starts as a separate instance and is replaced by the reference capture in
        /// RenderDetailGrid once the real grid renders. Rebind, GetState and SetStateAsync all act
        /// through this reference.
        /// </summary>
        TelerikGrid<BatchPaymentPlanDetailModel> _gridRef { get; set; } = new TelerikGrid<BatchPaymentPlanDetailModel>();
        /// <summary>
        /// Rows shown by the grid. ShowSummaryItem replaces the whole list, while the switch, bulk
        /// and save handlers change its items in place before sending them to the service.
        /// </summary>
        List<BatchPaymentPlanDetailModel> _detailData { get; set; } = new List<BatchPaymentPlanDetailModel>();

        /// <summary>
        /// Cascaded from an ancestor and false when nothing cascades. When true, the toolbar leaves
        /// out the post, cancel, select-all and clear-all buttons, and the command column renders
        /// no edit buttons.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// While true, BuildRenderTree hides the batch card and renders the cancel confirmation
        /// instead. HandleCancelBatchClick sets it; HandleCancelActionClick,
        /// HandleCancelSelectedBatch and ShowSummaryItem clear it.
        /// </summary>
        private bool showCancelBatch { get; set; }
        
        /// <summary>
        /// Together with showCancelBatch this gates the batch card, which renders only while both
        /// are false. ShowSummaryItem resets it to false.
        /// </summary>
        private bool showPostBatch { get; set; }

        /// <summary>
        /// ShowSummaryItem sets this to true only when there are more than 15 rows. A batch of 12
        /// students shows no pager, while one of 40 shows three pages of 15.
        /// </summary>
        private bool pageable { get; set; }

        /// <summary>
        /// Summary of the loaded batch. Its Status decides the edit mode, which toolbar buttons are
        /// enabled and which optional columns exist. It is an empty model until ShowSummaryItem
        /// replaces it.
        /// </summary>
        BatchPaymentPlanSummaryModel selectedBatch { get; set; } = new BatchPaymentPlanSummaryModel();

        /// <summary>
        /// Kept two-way with the grid through PageSizeChanged, so a size the user picks survives
        /// re-renders instead of going back to 15.
        /// </summary>
        int pageSize { get; set; } = 15;

        private IEnumerable<SelectOptionModel> _paymentFrequencyList { get; set; } = new List<SelectOptionModel>();

        private List<PaymentPlanTypeModel> _paymentPlanTypesList = new List<PaymentPlanTypeModel>();

        /// <summary>
        /// Recomputed from the batch status on every reload. The command column offers Edit, Update
        /// and Cancel only while this is Incell.
        /// </summary>
        GridEditMode gridEditMode { get; set; } = GridEditMode.Incell;

        /// <summary>
        /// Sizes offered by the pager. In Telerik's pager a null entry stands for showing all rows.
        /// Because this is an expression-bodied property, a new list is built on each read.
        /// </summary>
        List<int?> _gridPageSizes => new List<int?> { 15, 30, 50, 100, null };

        /// <summary>
        /// Fills both option lists before the first load, so the edit form has data to bind, then
        /// loads the batch itself.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Each Id is what the radio group writes into PaymentFrequency, because the group's
            // value type is PaymentFrequencyType. These numbers must therefore line up with that
            // enum. List order only sets display order, which is why Days comes first even though
            // its Id is 3.
            _paymentFrequencyList = new List<SelectOptionModel>()
            {
                new SelectOptionModel(){ Name = _loc["DAYS"], Id=3 },
                new SelectOptionModel() { Name = _loc["SEMI_MONTHLY"], Id = 0 },
                new SelectOptionModel() { Name = _loc["MONTHLY"], Id = 1 },
                new SelectOptionModel() { Name = _loc["QUARTERLY"], Id = 2 },
            };

            // Option list for the fund combo box in the edit form, keyed by Id and shown by Name.
            // It is awaited before ShowSummaryItem, so it is ready before any row can be edited.
            _paymentPlanTypesList = (await _studentsService.GetPaymentPlanTypeAsync(true)).ToList();
            
            await ShowSummaryItem(BatchId);
        }

        /// <summary>
        /// Bound to the TelerikLoaderContainer in BuildRenderTree. ShowSummaryItem turns it on
        /// while fetching and off afterwards.
        /// </summary>
        private bool loaderVisible { get; set; }

        /// <summary>
        /// Loader caption, set to the localized LOADING text on every reload.
        /// </summary>
        private string loaderText { get; set; }
        
        /// <summary>
        /// Reload step shared by init, refresh, bulk update, post and save. It closes the cancel
        /// prompt and shows the loader, then fetches the summary and then the details for BatchId.
        /// From those it decides paging and edit mode, hides the loader and asks the grid to
        /// rebind.
        /// </summary>
        private async Task ShowSummaryItem(int id)
        {
            // Clearing both flags brings the batch card back after any reload.
            showCancelBatch = false;
            showPostBatch = false;
            loaderText = _loc["LOADING"];
            loaderVisible = true;
            var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");
            // The summary is fetched first because its Status decides the edit mode set below.
            selectedBatch = await _paymentPlanBatchesService.GetBatchSummaryAsync(BatchId);
            _detailData = (await _paymentPlanBatchesService.GetBatchDetailsAsync(BatchId)).ToList();
            // The threshold matches the initial page size of 15. Exactly 15 rows fit on one page
            // and need no pager, while 16 rows do.
            pageable = _detailData.Count > 15;

            // Incell editing is possible only in batches that are Added
            gridEditMode = selectedBatch.Status == BatchPaymentPlanSummaryStatusEnum.Added ? GridEditMode.Incell : GridEditMode.None;

            loaderVisible = false;
            // Makes the grid re-read Data, which now holds the freshly fetched list, so paging,
            // sorting and filtering apply to the new rows.
            _gridRef?.Rebind();
        }

        /// <summary>
        /// Bound to the toolbar's refresh button. It reloads from the service, which replaces any
        /// local row changes.
        /// </summary>
        private async Task HandleRefreshClick()
        {
            await ShowSummaryItem(BatchId);
        }
        /// <summary>
        /// Opens a student's payment plan from the name link. The path has no leading slash, so it
        /// resolves against the app's base address; id 57 gives students/57/paymentplan. forceLoad
        /// false keeps this a client-side navigation, and replace false adds a history entry.
        /// </summary>
        private void HandleDetailItemClick(int id)
        {
            _navigationManager.NavigateTo($"students/{id}/paymentplan", forceLoad: false, replace: false);
        }

        /// <summary>
        /// Runs when the cancel-confirmation form submits validly. The prompt flag is cleared
        /// before the await, so the batch card returns while the call runs. On success the page
        /// navigates away through NavigateUpOneLevel. On failure the user stays on the restored
        /// card and sees an error.
        /// </summary>
        private async Task HandleCancelSelectedBatch()
        {
            showCancelBatch = false;
            var result = await _paymentPlanBatchesService.CancelBatch(BatchId);
            if (result.IsSuccess)
            {
                notifier.ShowSuccess(_loc["BATCH_CANCELED"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                notifier.ShowError(_loc["CANCEL_FAILED"]);
            }
        }

        /// <summary>
        /// Goes to the batch list by an absolute path, unlike the relative student link.
        /// </summary>
        private void HandleGoBackClick()
        {
            _navigationManager.NavigateTo("/studentaccounts/batchpaymentplan", forceLoad: false, replace: false);
        }

        /// <summary>
        /// Toolbar handlers that set or clear the post flag on every row through
        /// UpdateAllDetailItems.
        /// </summary>
        private async Task HandleSelectAllClick()
        {
            await UpdateAllDetailItems(true);
        }

        private async Task HandleClearAllClick()
        {
            await UpdateAllDetailItems(false);
        }

        /// <summary>
        /// Sets the flag on every row held in _detailData, not just those on the current page or
        /// those passing the grid filter. It then sends the whole list in one UpdateDetails call.
        /// With 40 rows and the grid filtered to 5, Select All still marks all 40. On success the
        /// page reloads to show what the server stored; on failure the rows keep the flag set here
        /// until the next reload.
        /// </summary>
        private async Task UpdateAllDetailItems(bool setOkToPay)
        {
            foreach (var s in _detailData)
            {
                s.IsOkToPost = setOkToPay;
            }

            var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");

            var result = await _paymentPlanBatchesService.UpdateDetails(BatchId, _detailData);
            if (result.IsSuccess)
            {
                notifier.ShowSuccess(_loc["DETAILS_UPDATED"]);
                // The reload happens only on success.
                await ShowSummaryItem(BatchId);
            }
            else
            {
                notifier.ShowError(_loc["UPDATE_FAILED"]);
            }
        }

        /// <summary>
        /// Bound to the LoadingButton in the toolbar. The batch is reloaded whatever the outcome. A
        /// status change from posting therefore disables the toolbar actions and post switches and
        /// can add the Is Posted column, and after a failure the grid still shows the server's
        /// current data.
        /// </summary>
        private async Task HandlePostBatchClick()
        {
            var result = await _paymentPlanBatchesService.PostBatch(BatchId);
            if (result.IsSuccess)
            {
                notifier.ShowSuccess(_loc["BATCH_POSTED"]);
            }
            else
            {
                notifier.ShowError(_loc["POST_FAILED"]);
            }
            await ShowSummaryItem(BatchId);
        }

        /// <summary>
        /// Swaps the batch card for the cancel confirmation. Nothing is sent to the service until
        /// that form is submitted.
        /// </summary>
        private void HandleCancelBatchClick()
        {
            showCancelBatch = true;
        }

        /// <summary>
        /// Passed to FormButtonsComponent as its cancel event. It closes the confirmation and
        /// restores the batch card without any service call.
        /// </summary>
        private void HandleCancelActionClick()
        {
            showCancelBatch = false;
        }

        /// <summary>
        /// Runs on the post switch's OnChange for one row. It finds the row in _detailData by
        /// StudentId (the first match if several share one), copies the passed flag onto it and
        /// sends only that row. Nothing is reloaded either way.
        /// </summary>
        private async Task UpdateEnabled(BatchPaymentPlanDetailModel value)
        {
            var item = _detailData.FirstOrDefault(w => w.StudentId == value.StudentId);
            item.IsOkToPost = value.IsOkToPost;
            var result = await _paymentPlanBatchesService.UpdateDetails(BatchId, new List<BatchPaymentPlanDetailModel> { item });

            if (result.IsSuccess)
            {
                notifier.ShowSuccess(_loc["DETAILS_UPDATED"]);
            }
            else
            {
                // A toggle is a single flip, so inverting the flag undoes it and the switch shows
                // the earlier state again.
                item.IsOkToPost = !item.IsOkToPost;
                notifier.ShowError(_loc["UPDATE_FAILED"]);
            }
        }

        /// <summary>
        /// Closes any open editor by clearing the edit parts of the grid state and applying the
        /// state back. Other state, such as paging, sorting and filters, is passed through as it
        /// was read. The form's Cancel button calls this, and so does the end of every save.
        /// </summary>
        private async Task OnCancelEdit()
        {
            var gridState = _gridRef?.GetState();

            gridState.OriginalEditItem = null;
            gridState.EditItem = null;
            gridState.InsertedItem = null;

            await _gridRef?.SetStateAsync(gridState);
        }

        /// <summary>
        /// Save handler of the popup form. For a model with a positive StudentId, it copies the
        /// plan fields onto the matching row, sends that row alone and then reloads whether or not
        /// the update succeeded. A model with StudentId zero or less skips the service entirely.
        /// The editor is closed last in both cases.
        /// </summary>
        private async Task OnSaveEdit(BatchPaymentPlanDetailModel newItem)
        {
            if(newItem.StudentId > 0)
            {
                var item = _detailData.FirstOrDefault(x => x.StudentId == newItem.StudentId);

                // Only these eight plan fields come from the form. Name, balance, status and the
                // post flag on the stored row stay as they were.
                item.InterestRate = newItem.InterestRate;
                item.SetupFee = newItem.SetupFee;
                item.PaymentFrequency = newItem.PaymentFrequency;
                item.Days = newItem.Days;
                item.StartDate = newItem.StartDate;
                item.FirstPaymentDueDate = newItem.FirstPaymentDueDate;
                item.NextPaymentDueDate = newItem.NextPaymentDueDate;
                item.FundId = newItem.FundId;

                var result = await _paymentPlanBatchesService.UpdateDetails(BatchId, new List<BatchPaymentPlanDetailModel> { item });

                if (result.IsSuccess)
                {
                    notifier.ShowSuccess(_loc["STUDENT_UPDATED"]);
                }
                else
                {
                    notifier.ShowError(_loc["UPDATE_FAILED"]);
                }

                // Reloading replaces the edited row with the server's copy, so a rejected change
                // vanishes from the grid.
                await ShowSummaryItem(BatchId);
            }

            // Runs on both paths, closing the editor even when nothing was saved.
            await OnCancelEdit();
        }

        /// <summary>
        /// Builds the page by hand. Each sequence number is a fixed literal for its code position,
        /// which Blazor's diffing uses to match old and new frames. RenderCancelBatch writes into
        /// this same builder, so its numbers (298 and up) must stay clear of the ones used here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The loader overlay is always in the tree; only its Visible attribute changes,
            // following loaderVisible.
            builder.OpenComponent<TelerikLoaderContainer>(0);
            builder.AddAttribute(1, "Size", "md");
            builder.AddAttribute(2, "Visible", loaderVisible);
            builder.AddAttribute(3, "ThemeColor", "primary");
            builder.AddAttribute(4, "OverlayThemeColor", "dark");
            builder.AddAttribute(5, "LoaderPosition", LoaderPosition.Start);
            builder.AddAttribute(6, "Text", loaderText);
            builder.AddAttribute(7, "LoaderType", LoaderType.InfiniteSpinner);
            builder.CloseComponent();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "p-4");

            // The batch card and the cancel prompt are mutually exclusive. The card renders only
            // while neither prompt flag is set.
            if (!showPostBatch && !showCancelBatch)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "py-4");
                builder.OpenComponent<TelerikCard>(13);
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardHeader>(15);
                    // The header and grid are passed as method-group fragments, so they read field
                    // values as they are at render time.
                    card.AddAttribute(16, "ChildContent", (RenderFragment)RenderBatchHeader);
                    card.CloseComponent();
                    card.OpenComponent<CardBody>(32);
                    card.AddAttribute(33, "ChildContent", (RenderFragment)RenderDetailGrid);
                    card.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            if (showCancelBatch)
            {
                RenderCancelBatch(builder);
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Shows the batch number zero-padded to eight digits, so Id 42 reads 00000042, followed by
        /// the status name. Renders nothing when selectedBatch is null.
        /// </summary>
        private void RenderBatchHeader(RenderTreeBuilder builder)
        {
            if (selectedBatch != null)
            {
                builder.OpenElement(17, "span");
                builder.AddAttribute(18, "class", "h5");
                builder.AddContent(19, _loc["PAYMENT_PLANS"].Value);
                builder.AddContent(20, " ");
                builder.AddContent(21, _loc["BATCH_NUMBER"].Value);
                builder.AddContent(22, " ");
                builder.AddContent(23, selectedBatch.Id.ToString("00000000"));
                builder.CloseElement();
                builder.AddMarkupContent(25, "<span class=\"h5\"> &nbsp;  </span>");
                builder.OpenElement(26, "span");
                builder.AddAttribute(27, "class", "h5");
                builder.AddContent(28, _loc["STATUS"].Value);
                builder.AddContent(29, " ");
                builder.AddContent(30, selectedBatch.StatusName);
                builder.CloseElement();
            }
        }

        private void RenderDetailGrid(RenderTreeBuilder builder)
        {
            // Grid over _detailData. Paging, edit mode and page size come from fields that
            // ShowSummaryItem and PageSizeChanged set, so each reload can change them.
            builder.OpenComponent<TelerikGrid<BatchPaymentPlanDetailModel>>(34);
            builder.AddAttribute(35, "Sortable", true);
            builder.AddAttribute(36, "Resizable", true);
            builder.AddAttribute(37, "Reorderable", true);
            builder.AddAttribute(38, "Pageable", pageable);
            builder.AddAttribute(39, "EditMode", gridEditMode);
            builder.AddAttribute(40, "Data", _detailData);
            builder.AddAttribute(41, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(42, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(43, "PageSize", pageSize);
            // Writes the user's page size back to pageSize, so the next render passes the same
            // value.
            builder.AddAttribute(44, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));
            builder.AddAttribute(45, "GridSettings", (RenderFragment)RenderGridSettings);
            builder.AddAttribute(140, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(141);
                export.AddAttribute(142, "FileName", "studentfirst-statement-export");
                // AllPages exports every row in Data, not only the visible page.
                export.AddAttribute(143, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddAttribute(144, "GridAggregates", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(145);
                // Balance is summed across the rows for the aggregate.
                aggregates.AddAttribute(146, "Field", "Balance");
                aggregates.AddAttribute(147, "Aggregate", GridAggregateType.Sum);
                aggregates.CloseComponent();
            }));
            builder.AddAttribute(148, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
            builder.AddAttribute(202, "NoDataTemplate", (RenderFragment)(noData =>
            {
                noData.OpenElement(203, "span");
                noData.AddContent(204, _loc["NO_STUDENTS_MATCH_THE_SELECTION_CRITERIA"].Value);
                noData.CloseElement();
            }));
            builder.AddAttribute(205, "GridColumns", (RenderFragment)RenderGridColumns);
            // Keeps _gridRef pointing at the live grid instead of the instance from the field
            // initializer.
            builder.AddComponentReferenceCapture(297, grid => _gridRef = (TelerikGrid<BatchPaymentPlanDetailModel>)grid);
            builder.CloseComponent();
        }

        /// <summary>
        /// Pager settings, plus the popup window settings and custom form used when a row is edited
        /// in a popup.
        /// </summary>
        private void RenderGridSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(46);
            builder.AddAttribute(47, "InputType", PagerInputType.Input);
            builder.AddAttribute(48, "PageSizes", _gridPageSizes);
            builder.CloseComponent();

            builder.OpenComponent<GridPopupEditSettings>(50);
            builder.AddAttribute(51, "Width", "500px");
            builder.AddAttribute(52, "Title", _loc["EDIT_PAYMENT_PLAN"].Value);
            builder.AddAttribute(53, "MaxHeight", "95vh");
            builder.AddAttribute(54, "MaxWidth", "95vw");
            builder.AddAttribute(55, "Class", "popup-class");
            builder.CloseComponent();

            builder.OpenComponent<GridPopupEditFormSettings>(57);
            // The grid hands each edit context to RenderPaymentPlanForm, which builds the form for
            // that context's item.
            builder.AddAttribute(58, "FormTemplate", (RenderFragment<GridPopupEditFormTemplateContext>)RenderPaymentPlanForm);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the edit form for the row in context.Item, cast to the detail model. Custom
        /// templates bind the fund combo box and the frequency radio group directly to the item.
        /// The other fields use the form's default editor for their type. The two buttons here
        /// handle saving and cancelling.
        /// </summary>
        private RenderFragment RenderPaymentPlanForm(GridPopupEditFormTemplateContext context) => form =>
        {
            var item = context.Item as BatchPaymentPlanDetailModel;

            form.OpenComponent<TelerikForm>(59);
            form.AddAttribute(60, "Model", item);
            form.AddAttribute(61, "ColumnSpacing", "20px");
            form.AddAttribute(62, "Columns", 2);
            form.AddAttribute(63, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormItem>(64);
                items.AddAttribute(65, "LabelText", _loc["PAYMENT_PLAN_TYPE"].Value);
                items.AddAttribute(66, "Field", "FundId");
                items.AddAttribute(67, "Template", (RenderFragment)(field =>
                {
                    field.OpenElement(68, "label");
                    field.AddAttribute(69, "class", "k-label k-form-label");
                    field.AddAttribute(70, "for", "paymentplantype");
                    field.AddContent(71, _loc["PAYMENT_PLAN_TYPE"].Value);
                    field.CloseElement();

                    field.OpenComponent<TelerikComboBox<PaymentPlanTypeModel, int?>>(73);
                    field.AddAttribute(74, "Id", "paymentplantype");
                    field.AddAttribute(75, "TextField", "Name");
                    field.AddAttribute(76, "ValueField", "Id");
                    field.AddAttribute(77, "Data", _paymentPlanTypesList);
                    field.AddAttribute(78, "Value", item.FundId);
                    // Writing straight into the item means the choice is already on the model when
                    // OnSaveEdit copies FundId.
                    field.AddAttribute(79, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => item.FundId = value));
                    // ValueExpression names the bound property, so the form's EditContext can
                    // track it for validation.
                    field.AddAttribute(80, "ValueExpression", (Expression<Func<int?>>)(() => item.FundId));
                    field.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<FormItem>(82);
                items.AddAttribute(83, "LabelText", _loc["INTEREST_RATE"].Value);
                items.AddAttribute(84, "Field", "InterestRate");
                items.CloseComponent();

                items.OpenComponent<FormItem>(86);
                items.AddAttribute(87, "LabelText", _loc["SETUP_FEE"].Value);
                items.AddAttribute(88, "Field", "SetupFee");
                items.CloseComponent();

                items.OpenComponent<FormItem>(90);
                items.AddAttribute(91, "LabelText", _loc["PAYMENT_FREQUENCY"].Value);
                items.AddAttribute(92, "Field", "PaymentFrequency");
                items.AddAttribute(93, "Template", (RenderFragment)(field =>
                {
                    field.OpenElement(94, "label");
                    field.AddAttribute(95, "for", "paymentFrequencyId");
                    field.AddAttribute(96, "class", "k-label k-form-label");
                    field.AddContent(97, $"{_loc["PAYMENT_FREQUENCY"]}*");
                    field.CloseElement();

                    field.OpenComponent<TelerikRadioGroup<SelectOptionModel, PaymentFrequencyType>>(99);
                    field.AddAttribute(100, "Layout", RadioGroupLayout.Vertical);
                    field.AddAttribute(101, "Id", "paymentFrequencyId");
                    field.AddAttribute(102, "Data", _paymentFrequencyList);
                    field.AddAttribute(103, "TextField", "Name");
                    field.AddAttribute(104, "ValueField", "Id");
                    field.AddAttribute(105, "Value", item.PaymentFrequency);
                    // The callback targets this component, so a change triggers a re-render. That
                    // re-render is how the Days field below appears or disappears as the choice
                    // changes.
                    field.AddAttribute(106, "ValueChanged", EventCallback.Factory.Create<PaymentFrequencyType>(this, value => item.PaymentFrequency = value));
                    field.AddAttribute(107, "ValueExpression", (Expression<Func<PaymentFrequencyType>>)(() => item.PaymentFrequency));
                    field.CloseComponent();

                    // Shows the EditContext's validation messages for PaymentFrequency, which the
                    // asterisk in the label marks as required.
                    field.OpenComponent<ValidationMessage<PaymentFrequencyType>>(109);
                    field.AddAttribute(110, "class", "k-form-error k-invalid-msg");
                    field.AddAttribute(111, "For", (Expression<Func<PaymentFrequencyType>>)(() => item.PaymentFrequency));
                    field.CloseComponent();
                }));
                items.CloseComponent();

                // The number of days is asked for only when the Days frequency is chosen. For any
                // other choice the field is not rendered, though OnSaveEdit still copies Days from
                // the model.
                if (item.PaymentFrequency == PaymentFrequencyType.Days)
                {
                    items.OpenComponent<FormItem>(112);
                    items.AddAttribute(113, "Field", "Days");
                    items.AddAttribute(114, "LabelText", $"{_loc["NUMBER_OF_DAYS"]}*");
                    items.CloseComponent();
                }

                items.OpenComponent<FormItem>(115);
                items.AddAttribute(116, "LabelText", _loc["START_DATE"].Value);
                items.AddAttribute(117, "Field", "StartDate");
                items.CloseComponent();

                items.OpenComponent<FormItem>(119);
                items.AddAttribute(120, "LabelText", _loc["FIRST_PAYMENT"].Value);
                items.AddAttribute(121, "Field", "FirstPaymentDueDate");
                items.CloseComponent();

                items.OpenComponent<FormItem>(123);
                items.AddAttribute(124, "LabelText", _loc["NEXT_PAYMENT"].Value);
                items.AddAttribute(125, "Field", "NextPaymentDueDate");
                items.CloseComponent();
            }));
            form.AddAttribute(126, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(127);
                buttons.AddAttribute(128, "Icon", FontIcon.Save);
                buttons.AddAttribute(129, "Class", "k-button-solid-primary");
                // Passes the form's item to OnSaveEdit, which copies its fields into the grid row
                // and closes the editor.
                buttons.AddAttribute(130, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSaveEdit(item)));
                buttons.AddAttribute(131, "ChildContent", (RenderFragment)(content => content.AddContent(132, "Save")));
                buttons.CloseComponent();

                buttons.OpenComponent<TelerikButton>(134);
                buttons.AddAttribute(135, "Icon", FontIcon.Cancel);
                // ButtonType.Button keeps this click from submitting the form, so Cancel only
                // closes the editor.
                buttons.AddAttribute(136, "ButtonType", ButtonType.Button);
                buttons.AddAttribute(137, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelEdit));
                buttons.AddAttribute(138, "ChildContent", (RenderFragment)(content => content.AddContent(139, "Cancel")));
                buttons.CloseComponent();
            }));
            form.CloseComponent();
        };

        /// <summary>
        /// Builds the toolbar. The back button is always shown. Unless isReadonly is set, the post,
        /// cancel, select-all and clear-all actions follow, enabled only while the batch is Added.
        /// Export, search and refresh sit after the spacer and are always present.
        /// </summary>
        private void RenderGridToolBar(RenderTreeBuilder builder)
        {
            // A null summary counts as not Added, so every batch action renders disabled.
            var isBatchAdded = selectedBatch != null && selectedBatch.Status == BatchPaymentPlanSummaryStatusEnum.Added;

            builder.OpenComponent<TelerikButton>(149);
            builder.AddAttribute(150, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGoBackClick));
            builder.AddAttribute(151, "Icon", FontIcon.ArrowLeft);
            builder.AddAttribute(152, "ChildContent", (RenderFragment)(content => content.AddContent(153, _loc["BACK_TO_LIST"].Value)));
            builder.CloseComponent();

            if (!isReadonly)
            {
                builder.AddMarkupContent(154, "<span>&nbsp;  </span>");

                builder.OpenComponent<LoadingButton>(155);
                builder.AddAttribute(156, "Icon", FontIcon.Save);
                builder.AddAttribute(157, "Enabled", isBatchAdded);
                builder.AddAttribute(158, "Title", _loc["COMPLETE_AND_POST_THIS_BATCH"].Value);
                builder.AddAttribute(159, "LoadingLabel", _loc["POSTING"].Value);
                builder.AddAttribute(160, "OnClick", EventCallback.Factory.Create(this, HandlePostBatchClick));
                builder.AddAttribute(161, "ChildContent", (RenderFragment)(content => content.AddContent(162, _loc["POST_BATCH"].Value)));
                builder.CloseComponent();

                builder.OpenComponent<TelerikButton>(164);
                builder.AddAttribute(165, "Icon", FontIcon.Cancel);
                builder.AddAttribute(166, "Enabled", isBatchAdded);
                builder.AddAttribute(167, "Title", _loc["CANCEL_THIS_BATCH"].Value);
                // Only opens the confirmation; the batch is cancelled from the form in
                // RenderCancelBatch.
                builder.AddAttribute(168, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelBatchClick));
                builder.AddAttribute(169, "ChildContent", (RenderFragment)(content => content.AddContent(170, _loc["CANCEL_BATCH"].Value)));
                builder.CloseComponent();

                builder.AddMarkupContent(172, "<span>&nbsp;  </span>");

                builder.OpenComponent<TelerikButton>(173);
                builder.AddAttribute(174, "Icon", FontIcon.Check);
                builder.AddAttribute(175, "Enabled", isBatchAdded);
                builder.AddAttribute(176, "Title", _loc["SELECT_POST_ALL"].Value);
                builder.AddAttribute(177, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSelectAllClick));
                builder.AddAttribute(178, "ChildContent", (RenderFragment)(content => content.AddContent(179, _loc["SELECT_ALL"].Value)));
                builder.CloseComponent();

                builder.OpenComponent<TelerikButton>(181);
                builder.AddAttribute(182, "Icon", FontIcon.X);
                builder.AddAttribute(183, "Enabled", isBatchAdded);
                builder.AddAttribute(184, "Title", _loc["CLEAR_ALL_ITEMS"].Value);
                builder.AddAttribute(185, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClearAllClick));
                builder.AddAttribute(186, "ChildContent", (RenderFragment)(content => content.AddContent(187, _loc["CLEAR_ALL"].Value)));
                builder.CloseComponent();
            }

            // The toolbar spacer pushes the following items to the far end.
            builder.AddMarkupContent(188, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<GridCommandButton>(189);
            // Uses the GridExcelExport settings from RenderDetailGrid, including AllPages.
            builder.AddAttribute(190, "Command", "ExcelExport");
            builder.AddAttribute(191, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(192, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(194);
            // Waits 200 ms after the last keystroke before searching.
            builder.AddAttribute(195, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(197);
            builder.AddAttribute(198, "Title", _loc["REFRESH"].Value);
            // No Command is set here; the click reloads through HandleRefreshClick.
            builder.AddAttribute(199, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(200, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(201, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Every data column has Editable false, so changes come only through the popup form or the
        /// post switch. The Is Posted column exists only for a Posted batch and the command column
        /// only for an Added batch, so a reload that changes status also changes the column set.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(206);
            builder.AddAttribute(207, "Editable", false);
            builder.AddAttribute(208, "Field", "FullName");
            builder.AddAttribute(209, "Title", _loc["STUDENT_NAME"].Value);
            // Renders the name as a link-styled button that opens the student's payment plan by
            // StudentId.
            builder.AddAttribute(210, "Template", (RenderFragment<object>)(context => template =>
            {
                var item = context as BatchPaymentPlanDetailModel;
                template.OpenElement(211, "span");
                template.OpenElement(212, "button");
                template.AddAttribute(213, "style", "cursor: pointer; white-space: nowrap;");
                template.AddAttribute(214, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemClick(item.StudentId)));
                template.AddAttribute(215, "class", "btn btn-link");
                template.AddContent(216, item.FullName);
                template.CloseElement();
                template.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(218);
            builder.AddAttribute(219, "Editable", false);
            builder.AddAttribute(220, "Field", "StudentIdentifier");
            builder.AddAttribute(221, "Title", _loc["STUDENT_NUMBER"].Value);
            builder.AddAttribute(222, "FilterMenuType", FilterMenuType.Menu);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(224);
            builder.AddAttribute(225, "Editable", false);
            builder.AddAttribute(226, "Field", "StatusName");
            builder.AddAttribute(227, "Title", _loc["STUDENT_STATUS"].Value);
            builder.AddAttribute(228, "FilterMenuType", FilterMenuType.CheckBoxList);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(230);
            builder.AddAttribute(231, "Editable", false);
            builder.AddAttribute(232, "Field", "ProgramName");
            builder.AddAttribute(233, "Title", _loc["PROGRAM"].Value);
            builder.AddAttribute(234, "FilterMenuType", FilterMenuType.CheckBoxList);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(236);
            builder.AddAttribute(237, "Editable", false);
            builder.AddAttribute(238, "Field", "CampusName");
            builder.AddAttribute(239, "Title", _loc["CAMPUS"].Value);
            builder.AddAttribute(240, "FilterMenuType", FilterMenuType.CheckBoxList);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(242);
            builder.AddAttribute(243, "Width", "150px");
            builder.AddAttribute(244, "Editable", false);
            builder.AddAttribute(245, "Field", "Balance");
            builder.AddAttribute(246, "Title", _loc["BALANCE"].Value);
            builder.AddAttribute(247, "Template", (RenderFragment<object>)(context => template =>
            {
                var detail = context as BatchPaymentPlanDetailModel;
                template.OpenElement(248, "span");
                // The C format uses the current culture, so 1234.5 shows as $1,234.50 under en-US.
                template.AddContent(249, detail.Balance.ToString("C"));
                template.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(251);
            builder.AddAttribute(252, "Editable", false);
            builder.AddAttribute(253, "Field", "IsOkToPost");
            builder.AddAttribute(254, "Title", _loc["POST_Q"].Value);
            builder.AddAttribute(255, "FilterMenuType", FilterMenuType.CheckBoxList);
            builder.AddAttribute(256, "Template", (RenderFragment<object>)(context => template =>
            {
                var item = context as BatchPaymentPlanDetailModel;
                template.OpenComponent<TelerikSwitch<bool>>(257);
                // Switches are live only while the batch is Added, the same rule that gates the
                // toolbar actions.
                template.AddAttribute(258, "Enabled", selectedBatch != null && selectedBatch.Status == BatchPaymentPlanSummaryStatusEnum.Added);
                // OnChange sends this one row through UpdateEnabled, while ValueChanged below
                // keeps the item's flag in step with the switch.
                template.AddAttribute(259, "OnChange", EventCallback.Factory.Create<object>(this, () => UpdateEnabled(item)));
                template.AddAttribute(260, "Value", item.IsOkToPost);
                template.AddAttribute(261, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => item.IsOkToPost = value));
                template.AddAttribute(262, "ValueExpression", (Expression<Func<bool>>)(() => item.IsOkToPost));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            if (selectedBatch != null && selectedBatch.Status == BatchPaymentPlanSummaryStatusEnum.Posted)
            {
                builder.OpenComponent<GridColumn>(263);
                builder.AddAttribute(264, "Editable", false);
                builder.AddAttribute(265, "Field", "IsPosted");
                builder.AddAttribute(266, "Title", _loc["IS_POSTED"].Value);
                builder.AddAttribute(267, "FilterMenuType", FilterMenuType.Menu);
                builder.AddAttribute(268, "Template", (RenderFragment<object>)(context => template =>
                {
                    var item = context as BatchPaymentPlanDetailModel;
                    template.OpenComponent<TelerikCheckBox<bool>>(269);
                    // Read-only display of each row's posted state.
                    template.AddAttribute(270, "Enabled", false);
                    template.AddAttribute(271, "Value", item.IsPosted);
                    template.AddAttribute(272, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => item.IsPosted = value));
                    template.AddAttribute(273, "ValueExpression", (Expression<Func<bool>>)(() => item.IsPosted));
                    template.CloseComponent();
                }));
                builder.CloseComponent();
            }

            if (selectedBatch != null && selectedBatch.Status == BatchPaymentPlanSummaryStatusEnum.Added)
            {
                builder.OpenComponent<GridCommandColumn>(274);
                builder.AddAttribute(275, "Width", "200px");
                builder.AddAttribute(276, "ChildContent", (RenderFragment<object>)(context => commands =>
                {
                    // Edit buttons appear only when the grid edits in cell and the user is not
                    // read-only; otherwise the column renders empty.
                    if (gridEditMode == GridEditMode.Incell && !isReadonly)
                    {
                        commands.OpenComponent<GridCommandButton>(277);
                        commands.AddAttribute(278, "Command", "Edit");
                        commands.AddAttribute(279, "Icon", FontIcon.Pencil);
                        commands.AddAttribute(280, "ThemeColor", "primary");
                        commands.AddAttribute(281, "ChildContent", (RenderFragment)(content => content.AddContent(282, _loc["EDIT"].Value)));
                        commands.CloseComponent();

                        commands.OpenComponent<GridCommandButton>(284);
                        commands.AddAttribute(285, "Command", "Save");
                        commands.AddAttribute(286, "Icon", FontIcon.Save);
                        commands.AddAttribute(287, "ShowInEdit", true);
                        commands.AddAttribute(288, "ChildContent", (RenderFragment)(content => content.AddContent(289, _loc["UPDATE"].Value)));
                        commands.CloseComponent();

                        commands.OpenComponent<GridCommandButton>(291);
                        commands.AddAttribute(292, "Command", "Cancel");
                        commands.AddAttribute(293, "Icon", FontIcon.Cancel);
                        commands.AddAttribute(294, "ShowInEdit", true);
                        commands.AddAttribute(295, "ChildContent", (RenderFragment)(content => content.AddContent(296, _loc["CANCEL"].Value)));
                        commands.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Confirmation panel shown in place of the batch card while showCancelBatch is true. The
        /// header shows the batch Id padded to six digits, so 42 reads 000042.
        /// </summary>
        private void RenderCancelBatch(RenderTreeBuilder builder)
        {
            builder.OpenElement(298, "div");
            builder.AddAttribute(299, "class", "py-4");
            builder.OpenComponent<TelerikCard>(300);
            builder.AddAttribute(301, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(302);
                card.AddAttribute(303, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(304, "span");
                    header.AddAttribute(305, "class", "h5");
                    header.OpenComponent<TelerikFontIcon>(306);
                    header.AddAttribute(307, "Icon", FontIcon.Cancel);
                    header.CloseComponent();
                    header.AddContent(308, "  ");
                    header.AddContent(309, _loc["CANCEL_BATCH"].Value);
                    header.CloseElement();

                    header.OpenElement(311, "span");
                    header.AddAttribute(312, "class", "h5");
                    header.AddContent(313, "\u00A0 ");
                    header.AddContent(314, selectedBatch.Id.ToString("000000"));
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(316);
                card.AddAttribute(317, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(318);
                    body.AddAttribute(319, "Model", selectedBatch);
                    // Submitting this form is what calls HandleCancelSelectedBatch; its single
                    // item is only an explanatory message.
                    body.AddAttribute(320, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleCancelSelectedBatch));
                    body.AddAttribute(321, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormItem>(322);
                        items.AddAttribute(323, "Template", (RenderFragment)(field =>
                        {
                            field.OpenElement(324, "span");
                            field.AddContent(325, _loc["THE_BATCH_AND_ALL_ITS_DETAILS_WILL_BE_CANCELED"].Value);
                            field.CloseElement();
                        }));
                        items.CloseComponent();
                    }));
                    body.AddAttribute(326, "FormButtons", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<FormButtonsComponent>(327);
                        // The primary button uses the error theme color and submits the form.
                        // OnCancelEvent closes the prompt through HandleCancelActionClick.
                        buttons.AddAttribute(328, "PrimaryButtonThemeColor", "error");
                        buttons.AddAttribute(329, "SaveButtonText", "Continue - Cancel Batch");
                        buttons.AddAttribute(330, "isReadonly", false);
                        buttons.AddAttribute(331, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
                        buttons.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
#pragma warning restore 1591
