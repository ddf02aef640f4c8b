/*
 * Shows one student's payment plans in a Telerik grid inside a card, with the render tree built by
 * hand through RenderTreeBuilder. RefreshList loads the plans for StudentId from the students
 * service into _paymentPlans, decides whether paging is needed, and rebinds the grid. It runs on
 * initialization, when the route's StudentId changes, from the toolbar refresh button, and when
 * the delete component raises its save event. Clicking a start date or the Add button navigates to
 * a detail route. The trash icon sets _selectedPaymentPlanId and _deleteItemVisible, which
 * BuildRenderTree reads to emit the delete component after the card.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts
{
    /// <summary>
    /// The route constraint {StudentId:int} only matches integer segments, and the matched value
    /// fills StudentId.
    /// </summary>
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/paymentplan")]
    public class StudentPaymentPlans : ComponentBase
    {
        /// <summary>
        /// Set from the route; OnParametersSetAsync compares it with _studentId to decide when to
        /// reload.
        /// </summary>
        [Parameter]
        public int StudentId { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IStudentsService _service { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// Cascaded from an ancestor; only the delete path (RemoveRange) checks it, returning
        /// before the delete component is opened.
        /// </summary>
        [CascadingParameter]
        bool isReadonly { get; set; }

        PaymentPlanModel entity { get; set; } = new();

        /// <summary>
        /// Used both as the grid's PageSize and as the row count RefreshList compares against to
        /// switch paging on.
        /// </summary>
        int _pageSize { get; set; } = 15;

        [CascadingParameter]
        public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }

        /// <summary>
        /// Replaced with a new list on each RefreshList rather than mutated; passed as the grid's
        /// Data.
        /// </summary>
        List<PaymentPlanModel> _paymentPlans = new List<PaymentPlanModel>();

        /// <summary>
        /// Read by BuildGrid on each render as the grid's Pageable value.
        /// </summary>
        bool _pageable { get; set; }

        /// <summary>
        /// Starts as a bare instance so the Rebind call in the first RefreshList, which runs from
        /// OnInitializedAsync before any render, has an object to call; the reference capture in
        /// BuildGrid then swaps in the rendered grid.
        /// </summary>
        TelerikGrid<PaymentPlanModel> gridRef { get; set; } = new TelerikGrid<PaymentPlanModel>();

        /// <summary>
        /// Id of the plan chosen for deletion, passed to the delete component as SubItemId.
        /// </summary>
        int _selectedPaymentPlanId { get; set; }

        /// <summary>
        /// Controls whether BuildRenderTree emits the delete component; set true by RemoveRange and
        /// set back through the IsVisibleChanged callback.
        /// </summary>
        bool _deleteItemVisible { get; set; }


        /// <summary>
        /// Id of the student last loaded, so parameter updates carrying the same id don't refetch.
        /// </summary>
        int _studentId { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals per call site so the renderer's diff can match
        /// frames between renders; reusing or reordering them would break that matching.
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
                    header.AddContent(8, (string)_loc["PAYMENT_PLANS"]);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(10);
                // BuildGrid is passed as a method-group RenderFragment, so its output nests inside
                // the card body.
                card.AddAttribute(11, "ChildContent", (RenderFragment)BuildGrid);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Because the component is emitted only while the flag is true, hiding it removes it
            // from the tree, and the next RemoveRange creates a fresh instance with the new
            // SubItemId.
            if (_deleteItemVisible)
            {
                builder.OpenComponent<WelreVio.Web.Shared.Framework.DeleteItem>(140);
                builder.AddComponentParameter(141, "ItemId", StudentId);
                builder.AddComponentParameter(142, "ItemType", "PaymentPlans");
                builder.AddComponentParameter(143, "SubItemId", _selectedPaymentPlanId);
                builder.AddComponentParameter(144, "ModuleName", "StudentAccounts");
                builder.AddComponentParameter(145, "ControllerName", "Students");
                // When the delete component raises OnSaveEvent the list is refetched; an
                // EventCallback bound to this also re-renders this page afterwards.
                builder.AddComponentParameter(146, "OnSaveEvent", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshList));
                builder.AddComponentParameter(147, "IsVisible", _deleteItemVisible);
                // Pairs with IsVisible as a two-way binding: the child reports visibility changes
                // here, so closing it clears the flag and the component drops out of the tree.
                builder.AddComponentParameter(148, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, (Action<bool>)(value => { _deleteItemVisible = value; })));
                builder.CloseComponent();
            }
        }

        private void BuildGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<PaymentPlanModel>>(12);
            builder.AddComponentParameter(13, "Data", _paymentPlans);
            builder.AddComponentParameter(14, "Sortable", true);
            builder.AddComponentParameter(15, "Groupable", true);
            // Paging is on only when the last load exceeded _pageSize; see RefreshList.
            builder.AddComponentParameter(16, "Pageable", _pageable);
            builder.AddComponentParameter(17, "PageSize", _pageSize);
            builder.AddComponentParameter(18, "Resizable", true);
            builder.AddComponentParameter(19, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(20, "Reorderable", true);
            // AllPages exports every row of Data, not only the page on view, under a fixed file
            // name.
            builder.AddComponentParameter(21, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(22);
                export.AddComponentParameter(23, "FileName", "studentfirst-paymentplans-export");
                export.AddComponentParameter(24, "AllPages", true);
                export.CloseComponent();
            }));
            // These sums are what context.Sum reads in the money columns' group footers and grid
            // footers.
            builder.AddComponentParameter(25, "GridAggregates", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(26);
                aggregates.AddComponentParameter(27, "Field", "TotalAmount");
                aggregates.AddComponentParameter(28, "Aggregate", GridAggregateType.Sum);
                aggregates.CloseComponent();
                aggregates.OpenComponent<GridAggregate>(30);
                aggregates.AddComponentParameter(31, "Field", "CurrentBalance");
                aggregates.AddComponentParameter(32, "Aggregate", GridAggregateType.Sum);
                aggregates.CloseComponent();
            }));
            builder.AddComponentParameter(33, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
            builder.AddComponentParameter(52, "GridColumns", (RenderFragment)BuildColumns);
            // Keeps gridRef pointing at the rendered grid instance so RefreshList's Rebind reaches
            // the grid the user sees.
            builder.AddComponentReferenceCapture(139, value => gridRef = (TelerikGrid<PaymentPlanModel>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Add navigates to the detail route with id 0. The Excel button uses the grid's built-in
        /// ExcelExport command, so it needs no handler and applies the GridExcelExport settings
        /// from BuildGrid. The search box filters once typing pauses for 200 ms.
        /// </summary>
        private void BuildToolBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCommandButton>(34);
            builder.AddComponentParameter(35, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddClick));
            builder.AddAttribute(36, "ChildContent", (RenderFragment)(content => content.AddContent(37, (string)_loc["ADDNEW"])));
            builder.CloseComponent();
            // The spacer pushes the export, search and refresh controls that follow to the far
            // side of the toolbar.
            builder.AddMarkupContent(38, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridCommandButton>(39);
            builder.AddComponentParameter(40, "Command", "ExcelExport");
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(42, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();
            builder.OpenComponent<GridSearchBox>(44);
            builder.AddComponentParameter(45, "DebounceDelay", 200);
            builder.CloseComponent();
            builder.OpenComponent<GridCommandButton>(47);
            builder.AddComponentParameter(48, "Title", (string)_loc["REFRESH"]);
            builder.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(50, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(51, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Declares the columns in display order. Templates cast the row context to
        /// PaymentPlanModel with as, and only the delete column checks the result for null.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(53);
            builder.AddComponentParameter(54, "Field", "StartDate");
            builder.AddComponentParameter(55, "Title", (string)_loc["START_DATE"]);
            builder.AddAttribute(56, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as PaymentPlanModel;
                cell.OpenElement(57, "button");
                cell.AddAttribute(58, "style", "white-space: nowrap;");
                cell.AddAttribute(59, "class", "btn-link");
                // The lambda captures this row's item, so each button navigates to its own plan's
                // edit route.
                cell.AddAttribute(60, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                cell.AddContent(61, item.StartDate.ToShortDateString());
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(63);
            builder.AddComponentParameter(64, "Field", "FundName");
            builder.AddComponentParameter(65, "Title", (string)_loc["PAYMENT_PLAN_NAME"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(67);
            // The money columns are not groupable, so they appear as summed values in footers and
            // never as group keys.
            builder.AddComponentParameter(68, "Groupable", false);
            builder.AddComponentParameter(69, "Field", "TotalAmount");
            builder.AddComponentParameter(70, "Title", (string)_loc["TOTAL_AMOUNT"]);
            builder.AddComponentParameter(71, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Right);
            builder.AddAttribute(72, "Template", (RenderFragment<object>)(context => cell =>
            {
                var plan = context as PaymentPlanModel;
                cell.OpenElement(73, "span");
                cell.AddAttribute(74, "style", "float: right;");
                // "C" formats with the current culture's currency symbol and digits, e.g. 1234.5
                // becomes $1,234.50 under en-US.
                cell.AddContent(75, plan.TotalAmount.ToString("C"));
                cell.CloseElement();
            }));
            builder.AddAttribute(76, "GroupFooterTemplate", (RenderFragment<GridGroupTemplateContext>)(context => cell =>
            {
                cell.OpenElement(77, "span");
                cell.AddAttribute(78, "style", "float: right;");
                // GetValueOrDefault turns a missing sum into 0, so the footer shows a zero amount
                // instead of a blank.
                cell.AddContent(79, context.Sum.GetValueOrDefault().ToString("C"));
                cell.CloseElement();
            }));
            builder.AddAttribute(80, "FooterTemplate", (RenderFragment<FooterTemplateContext>)(context => cell =>
            {
                cell.OpenElement(81, "span");
                cell.AddAttribute(82, "style", "float: right;");
                cell.AddContent(83, context.Sum.GetValueOrDefault().ToString("C"));
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(85);
            builder.AddComponentParameter(86, "Groupable", false);
            builder.AddComponentParameter(87, "Field", "CurrentBalance");
            builder.AddComponentParameter(88, "Title", (string)_loc["BALANCE"]);
            builder.AddComponentParameter(89, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Right);
            builder.AddAttribute(90, "Template", (RenderFragment<object>)(context => cell =>
            {
                var plan = context as PaymentPlanModel;
                cell.OpenElement(91, "span");
                cell.AddAttribute(92, "style", "float: right;");
                cell.AddContent(93, plan.CurrentBalance.ToString("C"));
                cell.CloseElement();
            }));
            builder.AddAttribute(94, "GroupFooterTemplate", (RenderFragment<GridGroupTemplateContext>)(context => cell =>
            {
                cell.OpenElement(95, "span");
                cell.AddAttribute(96, "style", "float: right;");
                cell.AddContent(97, context.Sum.GetValueOrDefault().ToString("C"));
                cell.CloseElement();
            }));
            builder.AddAttribute(98, "FooterTemplate", (RenderFragment<FooterTemplateContext>)(context => cell =>
            {
                cell.OpenElement(99, "span");
                cell.AddAttribute(100, "style", "float: right;");
                cell.AddContent(101, context.Sum.GetValueOrDefault().ToString("C"));
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(103);
            builder.AddComponentParameter(104, "Field", "FirstPaymentDueDate");
            builder.AddComponentParameter(105, "Title", (string)_loc["FIRST_PAYMENT"]);
            builder.AddAttribute(106, "Template", (RenderFragment<object>)(context => cell =>
            {
                var plan = context as PaymentPlanModel;
                cell.OpenElement(107, "span");
                cell.AddContent(108, plan.FirstPaymentDueDate.ToShortDateString());
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(110);
            builder.AddComponentParameter(111, "Field", "NextPaymentDueDate");
            builder.AddComponentParameter(112, "Title", (string)_loc["NEXT_PAYMENT"]);
            builder.AddAttribute(113, "Template", (RenderFragment<object>)(context => cell =>
            {
                var plan = context as PaymentPlanModel;
                cell.OpenElement(114, "span");
                cell.AddContent(115, plan.NextPaymentDueDate.ToShortDateString());
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(117);
            builder.AddComponentParameter(118, "Field", "NumberOfPayments");
            builder.AddComponentParameter(119, "Title", (string)_loc["PAYMENTS"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(121);
            builder.AddComponentParameter(122, "Field", "PaymentFrequency");
            builder.AddComponentParameter(123, "Title", (string)_loc["PAYMENT_FREQUENCY"]);
            builder.AddAttribute(124, "Template", (RenderFragment<object>)(context => cell =>
            {
                var plan = context as PaymentPlanModel;
                // Any frequency outside the four cases keeps the empty string, so the cell renders
                // blank. For Days the day count is appended, e.g. Days 10 gives the localized DAYS
                // text followed by (10).
                string frequency = string.Empty;
                switch (plan.PaymentFrequency)
                {
                    case PaymentFrequencyType.Semimonthly:
                        frequency = _loc["SEMI_MONTHLY"];
                        break;
                    case PaymentFrequencyType.Monthly:
                        frequency = _loc["MONTHLY"];
                        break;
                    case PaymentFrequencyType.Quarterly:
                        frequency = _loc["QUARTERLY"];
                        break;
                    case PaymentFrequencyType.Days:
                        frequency = $"{_loc["DAYS"]} ({plan.Days})";
                        break;
                }
                cell.OpenElement(125, "span");
                cell.AddContent(126, frequency);
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(128);
            builder.AddComponentParameter(129, "Field", "InterestRate");
            builder.AddComponentParameter(130, "Title", (string)_loc["INTEREST_RATE"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(132);
            builder.AddComponentParameter(133, "Width", "50px");
            builder.AddAttribute(134, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as PaymentPlanModel;
                // Rows that are not a PaymentPlanModel render an empty cell; otherwise the trash
                // icon's click starts deletion for that row's id.
                if (item != null)
                {
                    cell.OpenElement(135, "span");
                    cell.AddAttribute(136, "style", "cursor: pointer;");
                    cell.AddAttribute(137, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                    cell.AddMarkupContent(138, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Records the id before loading, so OnParametersSetAsync, which Blazor runs right after
        /// initialization, sees no change and skips a second fetch.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _studentId = StudentId;
            await RefreshList();
        }

        /// <summary>
        /// Runs whenever parameters are set, but reloads only when the route now carries a
        /// different StudentId, e.g. navigating from student 12 to student 15 while this component
        /// stays mounted.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (StudentId != _studentId)
            {
                _studentId = StudentId;
                await RefreshList();
            }
        }

        /// <summary>
        /// Fetches the student's plans, recomputes paging from the count, then asks the grid to
        /// re-read its data. The old list stays in place until the awaited call returns; if the
        /// call throws, no field changes and the exception reaches the caller.
        /// </summary>
        private async Task RefreshList()
        {
            _paymentPlans = (await _service.GetStudentPaymentPlanAsync(StudentId)).ToList();
            // With the default page size, 15 rows leave paging off, and 16 turn it on with a
            // second page holding one row.
            _pageable = _paymentPlans.Count() > _pageSize;
            gridRef.Rebind();
        }

        /// <summary>
        /// Lets the toolbar button's EventCallback await the reload and re-render after it.
        /// </summary>
        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }

        /// <summary>
        /// Deletes nothing itself: it records which plan to remove and shows the delete component,
        /// which receives StudentId, the plan id and the module and controller names as parameters.
        /// In read-only mode it returns first, so neither field changes.
        /// </summary>
        private void RemoveRange(PaymentPlanModel item)
        {
            if (isReadonly) return;
            _deleteItemVisible = true;
            _selectedPaymentPlanId = item.Id;
        }

        /// <summary>
        /// Builds the edit route from the page's StudentId and the clicked plan's Id, e.g. student
        /// 7 and plan 42 give /students/7/paymentPlan/42.
        /// </summary>
        private void HandleDetailItemEditClick(PaymentPlanModel item)
        {
            _navigationManager.NavigateTo($"/students/{StudentId}/paymentPlan/{item.Id}");
        }

        /// <summary>
        /// Puts 0 where the edit route has a plan id, e.g. /students/7/paymentPlan/0.
        /// </summary>
        private void HandleAddClick()
        {
            _navigationManager.NavigateTo($"/students/{StudentId}/paymentPlan/{0}");
        }
    }
}
