/*
 * Renders the payment-plan report page. A card's header holds a title and the student tools bar,
 * and its body holds a server-paged Telerik grid of payment plans, where each row expands to a
 * grid of its scheduled payments. The grid's OnRead handler posts each data request to the
 * StudentAccountsAPI client's query endpoint and fills rows, groups and total from the returned
 * envelope. One shared CancellationTokenSource marks a request as in flight and lets either the
 * toolbar's cancel button or the next read abort it. Program and advisor lists load once at
 * initialization and feed multi-select filter menus that rewrite a column's filter into OR'd
 * equality tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Networking.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using IAdvisorsService = WelreVio.Sis.WebApp.Shared.Services.FinancialAid.IAdvisorsService;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts
{
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/paymentplans")]
    public class PaymentPlanGridReport : ComponentBase
    {
        [Inject] private IAdvisorsService _advisorService { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private IProgramsService _programService { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Set by the reference capture in BuildResultsGrid, so it is null until the grid has
        /// rendered once; RefreshGrid and the header tools component both rely on it.
        /// </summary>
        TelerikGrid<PaymentPlanQueryModel> _resultsGridRef { get; set; }

        /// <summary>
        /// A new list is built on every read, one entry per pager choice; the null entry adds the
        /// pager's "All" choice alongside the fixed sizes.
        /// </summary>
        List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?> { 15, 30, 50, 100, null };
            }
        }

        /// <summary>
        /// Copied from the envelope's TotalItemCount after each successful read and handed to the
        /// header tools as TotalRows; it stays 0 until the first read succeeds.
        /// </summary>
        int gridTotalRows { get; set; }

        GridSettingsComponent<PaymentPlanQueryModel> _resultsGridSettings { get; set; }

        /// <summary>
        /// Starts at 15, the first pager choice, and is updated through PageSizeChanged so the
        /// user's choice is passed back on every rerender.
        /// </summary>
        int pageSize { get; set; } = 15;
        /// <summary>
        /// The toolbar search box filters on this field only, so typed text is matched against
        /// StudentIdentifier and no other column.
        /// </summary>
        string[] searchFields = { "StudentIdentifier" };

        /// <summary>
        /// Kept in step with the grid through SelectedItemsChanged, and passed to the header tools
        /// so they act on the same rows the user checked.
        /// </summary>
        IEnumerable<PaymentPlanQueryModel> gridSelectedItems { get; set; } = new List<PaymentPlanQueryModel>();

        /// <summary>
        /// Both lists start empty and are replaced wholesale by RefreshLists, so a filter menu
        /// opened before loading finishes offers no choices.
        /// </summary>
        List<ReferenceItemModel> _programs { get; set; } = new List<ReferenceItemModel>();
        List<SelectOptionModel> _advisors { get; set; } = new List<SelectOptionModel>();

        protected override async Task OnInitializedAsync()
        {
            await RefreshLists();
        }

        /// <summary>
        /// Rebuilds the multi-select's current value from the column's existing filter descriptors,
        /// so reopening the menu shows what was picked before; e.g. descriptors with values "A" and
        /// "B" give ["A", "B"].
        /// </summary>
        List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            var values = new List<string>();
            foreach (FilterDescriptor descriptor in context.FilterDescriptor.FilterDescriptors.ToList())
            {
                // Descriptors without a value are skipped so they never appear as an empty pick in
                // the multi-select.
                if (descriptor.Value != null)
                {
                    values.Add(descriptor.Value.ToString());
                }
            }
            return values;
        }

        /// <summary>
        /// Replaces the column's whole filter with one IsEqualTo test per picked value, joined by
        /// OR; e.g. picking ["Nursing", "Welding"] for ProgramName yields ProgramName == "Nursing"
        /// OR ProgramName == "Welding", and an empty pick leaves no descriptors at all.
        /// </summary>
        void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
        {
            var filters = context.FilterDescriptor;
            filters.LogicalOperator = FilterCompositionLogicalOperator.Or;
            string member = entityName;

            // The count is read once before the loop; each pass removes whatever is first, so
            // after count passes every earlier descriptor is gone.
            var count = filters.FilterDescriptors.Count();

            for (int i = 0; i < count; i++)
            {
                filters.FilterDescriptors.Remove(filters.FilterDescriptors.ElementAt(0));
            }


            // Values are compared as strings against the member named by entityName, which is why
            // the multi-select uses Name as its value field.
            foreach (string itemValue in listValues)
            {

                filters.FilterDescriptors.Add(new FilterDescriptor
                {
                    Member = member,
                    Operator = FilterOperator.IsEqualTo,
                    Value = itemValue,
                    MemberType = typeof(string)
                });
            }
        }

        /// <summary>
        /// Grid OnRead handler: posts the grid's DataSourceRequest (paging, sorting, filters,
        /// groups) to the query endpoint and writes the rows and total back into args. While it
        /// runs, cts is non-null, which switches the toolbar to its loading view.
        /// </summary>
        async Task ReadDataItems(GridReadEventArgs args)
        {
            // A read that starts while another is pending cancels the older request, so only the
            // newest request's rows reach the grid.
            if (cts != null)
            {
                cts.Cancel();
            }

            cts = new CancellationTokenSource();


            HttpResponseMessage response;
            try
            {
                // The request object is serialized as the JSON body, and the token ties the HTTP
                // call to this read's own source.
                response = await _httpClientFactory.CreateClient("StudentAccountsAPI").PostAsJsonAsync("ReportingTools/PaymentPlans/Query", args.Request, cts.Token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled request returns without touching cts, because by then cts either
                // belongs to a newer read or was already cleared by the cancel button.
                return;
            }
            catch (Exception)
            {
                // Any other send failure clears cts so the toolbar leaves its loading view, and
                // the grid keeps its previous rows.
                cts = null;
                return;
            }

            try
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    DataEnvelope<PaymentPlanQueryModel> items = await response.Content.ReadFromJsonAsync<DataEnvelope<PaymentPlanQueryModel>>();

                    // With grouping active, the endpoint's GroupedData is turned into group
                    // objects by GroupDataHelpers, and the grid takes those instead of the flat
                    // page.
                    if (args.Request.Groups.Count > 0)
                    {
                        var groups = GroupDataHelpers.DeserializeGroups<PaymentPlanQueryModel>(items.GroupedData);
                        args.Data = groups.Cast<object>().ToList();
                    }
                    else
                    {
                        args.Data = items.CurrentPageData.Cast<object>().ToList();
                    }

                    // Total drives the pager's page count, and the same number is kept in
                    // gridTotalRows for the header.
                    args.Total = items.TotalItemCount;
                    gridTotalRows = args.Total;
                }
            }
            catch (Exception)
            {
                // An unreadable body leaves the grid's rows as they were, like any other status.
            }
            finally
            {
                // Clearing cts here, on success or on a non-OK status, ends the toolbar's loading
                // view.
                cts = null;
            }
        }

        /// <summary>
        /// Shared between ReadDataItems, HandleCancelSearchClick and BuildToolBar: a non-null value
        /// means a read is in flight and offers the only way to cancel it.
        /// </summary>
        CancellationTokenSource cts;

        /// <summary>
        /// Rebind makes the grid raise OnRead again, so the current page, filters and sort are
        /// fetched anew through ReadDataItems.
        /// </summary>
        void RefreshGrid()
        {
            _resultsGridRef.Rebind();
        }

        /// <summary>
        /// Reached only from the cancel button, which BuildToolBar renders only while cts is
        /// non-null; the aborted read then ends in its OperationCanceledException branch.
        /// </summary>
        void HandleCancelSearchClick()
        {
            cts.Cancel();
            cts = null;
        }

        /// <summary>
        /// Starts both list calls before awaiting, so programs and advisors load in parallel; the
        /// continuation then replaces both lists in one step.
        /// </summary>
        async Task RefreshLists()
        {
            var programsTask = _programService.GetListAsync();
            var advisorsTask = _advisorService.GetListAsync();

            // The continuation runs after both tasks finish; if either failed, reading its Result
            // throws inside the continuation, the awaited task faults, and the lists keep their
            // earlier contents.
            await Task.WhenAll(programsTask, advisorsTask).ContinueWith(_antecedent =>
            {
                // Sorting by Name here gives the filter menus alphabetical options, since the
                // multi-select shows the list in the order given.
                this._programs = programsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name }).ToList();
                _advisors = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
            });
        }

        async Task HandleGridStateInit(GridStateEventArgs<PaymentPlanQueryModel> args)
        {
            await _resultsGridSettings.OpenDefaultView(args);
        }

        /// <summary>
        /// Opens the student's summary page in a new browser tab through the JavaScript window.open
        /// function, leaving the report and its grid state in place.
        /// </summary>
        async Task HandleDetailItemEditClick(PaymentPlanQueryModel item)
        {
            string url = $"/students/{item.StudentId}/summary";

            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        /// <summary>
        /// Builds the page by hand instead of from markup. Sequence numbers are fixed literals so
        /// Blazor's diffing can match frames between renders; a new element needs an unused number
        /// in its position, not one computed at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(2);
                cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(4, "span");
                    headerBuilder.AddAttribute(5, "class", "h5");
                    headerBuilder.AddContent(6, _loc["View Student Payment Plans"].Value);
                    headerBuilder.CloseElement();

                    // The header tools get the current total, the selection and the grid
                    // reference, read fresh on each render of the card header.
                    headerBuilder.OpenComponent<GridStudentToolsComponent<PaymentPlanQueryModel>>(8);
                    headerBuilder.AddAttribute(9, "TotalRows", gridTotalRows);
                    headerBuilder.AddAttribute(10, "SelectedItems", gridSelectedItems);
                    headerBuilder.AddAttribute(11, "GridRef", _resultsGridRef);
                    headerBuilder.AddAttribute(12, "Area", "ReportingTools");
                    headerBuilder.AddAttribute(13, "ReportName", "PaymentPlans");
                    headerBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();

                cardBuilder.OpenComponent<CardBody>(15);
                cardBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    bodyBuilder.OpenElement(17, "div");
                    // The wrapper's height fills the viewport less a fixed header allowance, which
                    // lets the grid's 100% Height and scrolling work inside it.
                    bodyBuilder.AddAttribute(18, "style", "width: 100%; height: calc(100vh - 15rem);");
                    BuildResultsGrid(bodyBuilder);
                    bodyBuilder.CloseElement();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Configures the main grid for server-side data through OnRead, so every page, sort,
        /// filter, group or search change goes through ReadDataItems instead of local data.
        /// </summary>
        void BuildResultsGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<PaymentPlanQueryModel>>(19);
            builder.AddAttribute(20, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
            builder.AddAttribute(21, "Pageable", true);
            builder.AddAttribute(22, "Sortable", true);
            builder.AddAttribute(23, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddAttribute(24, "Height", "100%");
            builder.AddAttribute(25, "Width", "100%");
            builder.AddAttribute(26, "Resizable", true);
            builder.AddAttribute(27, "Reorderable", true);
            builder.AddAttribute(28, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(29, "Groupable", true);
            builder.AddAttribute(30, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddAttribute(31, "SortMode", SortMode.Multiple);
            builder.AddAttribute(32, "ShowColumnMenu", true);
            builder.AddAttribute(33, "SelectedItems", gridSelectedItems);
            // Stores the new selection in the component so later renders pass it back and the
            // header tools see it.
            builder.AddAttribute(34, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<PaymentPlanQueryModel>>(this, selected => gridSelectedItems = selected));
            builder.AddAttribute(35, "PageSize", pageSize);
            builder.AddAttribute(36, "PageSizeChanged", EventCallback.Factory.Create<int>(this, size => pageSize = size));
            builder.AddAttribute(37, "GridSettings", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<GridPagerSettings>(38);
                settingsBuilder.AddAttribute(39, "InputType", PagerInputType.Input);
                settingsBuilder.AddAttribute(40, "PageSizes", _gridPageSizes);
                settingsBuilder.CloseComponent();
            }));
            builder.AddAttribute(41, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(42);
                exportBuilder.AddAttribute(43, "FileName", "studentfirst-paymentplan-export");
                // AllPages asks the Excel export to include every page of the result, not just the
                // visible one.
                exportBuilder.AddAttribute(44, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddAttribute(45, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
            // Each expanded plan gets its own nested grid, built from that plan's data, with no
            // separate server call.
            builder.AddAttribute(74, "DetailTemplate", (RenderFragment<PaymentPlanQueryModel>)(plan => detailBuilder => BuildScheduledPaymentsGrid(detailBuilder, plan)));
            builder.AddAttribute(137, "GridColumns", (RenderFragment)BuildGridColumns);
            // Captures the rendered grid instance into _resultsGridRef after each render, which
            // RefreshGrid and the header tools need.
            builder.AddComponentReferenceCapture(445, component => _resultsGridRef = (TelerikGrid<PaymentPlanQueryModel>)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Toolbar content depends on cts: during a read it shows only a loading label, a spinner
        /// and a cancel button; otherwise it shows search, Excel export and refresh.
        /// </summary>
        void BuildToolBar(RenderTreeBuilder builder)
        {
            if (cts != null)
            {
                builder.OpenElement(46, "span");
                builder.AddContent(47, _loc["LOADING"].Value);
                builder.AddContent(48, " \u00A0");
                builder.CloseElement();

                builder.OpenComponent<TelerikLoader>(50);
                builder.CloseComponent();

                builder.OpenComponent<TelerikButton>(52);
                builder.AddAttribute(53, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                builder.AddAttribute(54, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddMarkupContent(55, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                    buttonBuilder.AddContent(56, _loc["CANCEL"].Value);
                }));
                builder.CloseComponent();
                // Returning here hides search, export and refresh while a read is pending, so the
                // user can't start conflicting work from the toolbar.
                return;
            }

            builder.AddMarkupContent(57, "<span class=\"k-toolbar-spacer\"></span>");

            // The search box waits 1000 ms after the last keystroke before changing the grid's
            // filter, which limits how many reads typing triggers.
            builder.OpenComponent<GridSearchBox>(58);
            builder.AddAttribute(59, "Fields", (IList<string>)searchFields);
            builder.AddAttribute(60, "DebounceDelay", 1000);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(62);
            builder.AddAttribute(63, "Command", "ExcelExport");
            builder.AddAttribute(64, "ChildContent", (RenderFragment)(iconBuilder =>
            {
                iconBuilder.OpenElement(65, "i");
                iconBuilder.AddAttribute(66, "title", _loc["EXPORT_TO_EXCEL"].Value);
                iconBuilder.AddAttribute(67, "style", "color: green;");
                iconBuilder.AddAttribute(68, "class", "far fa-file-excel");
                iconBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(69);
            builder.AddAttribute(70, "Title", _loc["REFRESH"].Value);
            // A plain click handler, not a built-in command, so refreshing just rebinds the grid
            // with its current state.
            builder.AddAttribute(71, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshGrid));
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(iconBuilder =>
            {
                iconBuilder.AddMarkupContent(73, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the detail grid for one plan from the ScheduledPayments already loaded with that
        /// plan, so its paging happens in the browser.
        /// </summary>
        void BuildScheduledPaymentsGrid(RenderTreeBuilder builder, PaymentPlanQueryModel plan)
        {
            builder.OpenComponent<TelerikGrid<ScheduledPaymentModel>>(75);
            builder.AddAttribute(76, "Data", plan.ScheduledPayments);
            builder.AddAttribute(77, "Pageable", true);
            builder.AddAttribute(78, "Width", "calc(100vw - 40rem)");
            builder.AddAttribute(79, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddAttribute(80, "Resizable", true);
            builder.AddAttribute(81, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                AddColumn(columnsBuilder, 82, "ScheduledDate", _loc["SCHEDULED_DATE"]);
                AddColumn(columnsBuilder, 87, "PaymentAmount", _loc["PAYMENT_AMOUNT"], displayFormat: "{0:c}");
                AddColumn(columnsBuilder, 93, "PrincipalAmount", _loc["PRINCIPAL_AMOUNT"], displayFormat: "{0:c}");
                AddColumn(columnsBuilder, 99, "InterestAmount", _loc["INTEREST_AMOUNT"], displayFormat: "{0:c}");
                AddColumn(columnsBuilder, 105, "Balance", _loc["BALANCE"], displayFormat: "{0:c}");
                // Status and TermCode are hidden by default; each sits next to the readable name
                // column that is shown instead.
                AddColumn(columnsBuilder, 111, "Status", _loc["STATUS_CODE"], visible: false);
                AddColumn(columnsBuilder, 117, "StatusName", _loc["STATUS"]);
                AddColumn(columnsBuilder, 122, "StudentAcademicYearName", _loc["STUDENT_ACADEMIC_YEAR_NAME"]);
                AddColumn(columnsBuilder, 127, "TermName", _loc["TERM_NAME"]);
                AddColumn(columnsBuilder, 132, "TermCode", _loc["TERM_CODE"], visible: false);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Declares the main grid's columns, starting with the selection checkbox. Most extra
        /// student fields are hidden but offered in the column chooser.
        /// </summary>
        void BuildGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCheckboxColumn>(138);
            builder.AddAttribute(139, "ShowColumnMenu", true);
            builder.AddAttribute(140, "ShowColumnChooser", true);
            builder.AddAttribute(141, "VisibleInColumnChooser", true);
            builder.AddAttribute(142, "SelectAll", true);
            // With SelectAllMode.All, the header checkbox selects every item in the grid's data,
            // not only the current page.
            builder.AddAttribute(143, "SelectAllMode", GridSelectAllMode.All);
            builder.CloseComponent();

            // Renders the student name as a link-styled button that opens that student's summary
            // in a new tab.
            AddColumn(builder, 145, "Name", _loc["STUDENT_NAME"], template: context => templateBuilder =>
            {
                // The pattern match renders nothing for a row that is not a PaymentPlanQueryModel.
                if (context is PaymentPlanQueryModel item)
                {
                    templateBuilder.OpenElement(0, "button");
                    templateBuilder.AddAttribute(1, "class", "btn-link");
                    templateBuilder.AddAttribute(2, "style", "white-space: nowrap;");
                    templateBuilder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                    templateBuilder.AddContent(4, item.Name);
                    templateBuilder.CloseElement();
                }
            });

            AddColumn(builder, 156, "StudentIdentifier", "Student Identifier");

            // Passing width as null omits the Width attribute, so this column takes the grid's
            // default sizing rather than 150px.
            AddColumn(builder, 161, "StartDate", _loc["START_DATE"], width: null, template: context => templateBuilder =>
            {
                var item = context as PaymentPlanQueryModel;
                templateBuilder.OpenElement(0, "button");
                templateBuilder.AddAttribute(1, "style", "white-space: nowrap;");
                templateBuilder.AddAttribute(2, "class", "btn-link");
                templateBuilder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                templateBuilder.AddContent(4, item.StartDate.ToShortDateString());
                templateBuilder.CloseElement();
            });

            AddColumn(builder, 171, "FundName", _loc["PAYMENT_PLAN_NAME"]);

            // The template shows the amount as currency in the current culture and floats it
            // right; grouping on this column is turned off.
            AddColumn(builder, 176, "TotalAmount", _loc["TOTAL_AMOUNT"], groupable: false, textAlign: ColumnTextAlign.Right, template: context => templateBuilder =>
            {
                var plan = context as PaymentPlanQueryModel;
                templateBuilder.OpenElement(0, "span");
                templateBuilder.AddAttribute(1, "style", "float: right;");
                templateBuilder.AddContent(2, plan.TotalAmount.ToString("C"));
                templateBuilder.CloseElement();
            });

            // The template output is what the cell shows, formatted with "C" in the current
            // culture.
            AddColumn(builder, 187, "CurrentBalance", _loc["BALANCE"], displayFormat: "{0:c}", groupable: false, textAlign: ColumnTextAlign.Right, template: context => templateBuilder =>
            {
                var plan = context as PaymentPlanQueryModel;
                templateBuilder.OpenElement(0, "span");
                templateBuilder.AddAttribute(1, "style", "float: right;");
                templateBuilder.AddContent(2, plan.CurrentBalance.ToString("C"));
                templateBuilder.CloseElement();
            });

            AddColumn(builder, 199, "FirstPaymentDueDate", _loc["FIRST_PAYMENT"], template: context => templateBuilder =>
            {
                var plan = context as PaymentPlanQueryModel;
                templateBuilder.OpenElement(0, "span");
                templateBuilder.AddContent(1, plan.FirstPaymentDueDate.ToShortDateString());
                templateBuilder.CloseElement();
            });

            AddColumn(builder, 207, "NextPaymentDueDate", _loc["NEXT_PAYMENT"], template: context => templateBuilder =>
            {
                var plan = context as PaymentPlanQueryModel;
                templateBuilder.OpenElement(0, "span");
                templateBuilder.AddContent(1, plan.NextPaymentDueDate.ToShortDateString());
                templateBuilder.CloseElement();
            });

            AddColumn(builder, 215, "NumberOfPayments", _loc["PAYMENTS_N"]);

            AddColumn(builder, 220, "PaymentFrequency", _loc["PAYMENT_FREQUENCY"], template: context => templateBuilder =>
            {
                var plan = context as PaymentPlanQueryModel;
                string frequency = string.Empty;
                // Frequencies outside the four handled cases render as an empty span.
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
                        // Day-based plans show their interval; e.g. Days with plan.Days of 14
                        // gives the localized DAYS text followed by " (14)".
                        frequency = $"{_loc["DAYS"]} ({plan.Days})";
                        break;
                }
                templateBuilder.OpenElement(0, "span");
                templateBuilder.AddContent(1, frequency);
                templateBuilder.CloseElement();
            });

            AddColumn(builder, 228, "InterestRate", _loc["INTEREST_RATE"]);

            AddColumn(builder, 233, "FirstName", _loc["FIRST_NAME"], visible: false);
            AddColumn(builder, 239, "LastName", _loc["LAST_NAME"], visible: false);

            // The options are passed as a lambda so each filter render reads the current
            // _programs, which RefreshLists replaces after the first render.
            AddColumn(builder, 245, "ProgramName", _loc["PROGRAM"], filterTemplate: SelectFilterTemplate(() => _programs, "ProgramName"));

            // Hidden columns flagged showInChooser can be switched on from the column chooser.
            AddColumn(builder, 258, "ProgramCode", _loc["PROGRAM_CODE"], visible: false, showInChooser: true);
            AddColumn(builder, 265, "CampusName", _loc["CAMPUS"], visible: false, showInChooser: true);
            AddColumn(builder, 272, "CampusCode", _loc["CAMPUS_CODE"], visible: false, showInChooser: true);
            AddColumn(builder, 279, "StatusCode", _loc["STATUS_CODE"], visible: false, showInChooser: true);
            AddColumn(builder, 286, "StatusName", _loc["STATUS"], visible: false, showInChooser: true);

            AddColumn(builder, 293, "CreditsComplete", _loc["CREDITS_COMPLETE"], visible: false, showInChooser: true);
            AddColumn(builder, 300, "CreditsTaking", _loc["CREDITS_TAKING"], visible: false, showInChooser: true);
            AddColumn(builder, 307, "CompletionDate", _loc["COMPLETION_DATE"], visible: false, showInChooser: true);
            AddColumn(builder, 314, "StudentStartDate", _loc["STUDENT_START_DATE"], visible: false, showInChooser: true);
            AddColumn(builder, 321, "ExpectedStartDate", _loc["EXPECTED_START_DATE"], visible: false, showInChooser: true);
            AddColumn(builder, 328, "ExpectedCompletionDate", _loc["EXPECTED_COMPLETION_DATE"], visible: false, showInChooser: true);
            AddColumn(builder, 335, "LastDateAttended", _loc["LAST_DATE_ATTENDED"], visible: false, showInChooser: true);
            AddColumn(builder, 342, "DateEnrolled", _loc["DATE_ENROLLED"], visible: false, showInChooser: true);
            AddColumn(builder, 349, "DateSubmitted", _loc["DATE_SUBMITTED"], visible: false, showInChooser: true);

            // All six advisor columns share the one _advisors list for their filter choices, each
            // writing its filter against its own member name.
            AddColumn(builder, 356, "AcademicsAdvisor", _loc["ACADEMICS_ADVISOR"], width: "120px", visible: false, showInChooser: true, filterTemplate: SelectFilterTemplate(() => _advisors, "AcademicsAdvisor"));
            AddColumn(builder, 371, "AdmissionsAdvisor", _loc["ADMISSIONS_ADVISOR"], width: "120px", visible: false, showInChooser: true, filterTemplate: SelectFilterTemplate(() => _advisors, "AdmissionsAdvisor"));
            AddColumn(builder, 386, "CareerServicesAdvisor", _loc["CAREER_SERVICES_ADVISOR"], width: "120px", visible: false, showInChooser: true, filterTemplate: SelectFilterTemplate(() => _advisors, "CareerServicesAdvisor"));
            AddColumn(builder, 401, "FinancialAidAdvisor", _loc["FINANCIAL_AID_ADVISOR"], width: "120px", visible: false, showInChooser: true, filterTemplate: SelectFilterTemplate(() => _advisors, "FinancialAidAdvisor"));
            AddColumn(builder, 416, "InternationalAdvisor", _loc["INTERNATIONAL_ADVISOR"], width: "120px", visible: false, showInChooser: true, filterTemplate: SelectFilterTemplate(() => _advisors, "InternationalAdvisor"));
            AddColumn(builder, 431, "StudentAccountAdvisor", _loc["STUDENT_ACCOUNT_ADVISOR"], width: "120px", visible: false, showInChooser: true, filterTemplate: SelectFilterTemplate(() => _advisors, "StudentAccountAdvisor"));
        }

        /// <summary>
        /// Adds one GridColumn with only the attributes that were asked for. Defaults are a 150px
        /// width and no Visible, Groupable, TextAlign, format, template or filter menu, so the
        /// grid's own defaults apply.
        /// </summary>
        void AddColumn(RenderTreeBuilder builder, int sequence, string field, string title,
            string width = "150px", bool? visible = null, bool showInChooser = false, string displayFormat = null,
            bool? groupable = null, ColumnTextAlign? textAlign = null,
            RenderFragment<object> template = null, RenderFragment<FilterMenuTemplateContext> filterTemplate = null)
        {
            // The region gives each column its own sequence space, so the inner numbers 0 to 10
            // can repeat across columns and callers need only unique outer numbers.
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            // Every optional attribute keeps a fixed sequence number whether or not it is emitted,
            // so diffing still lines up when a value appears or disappears.
            if (width != null)
            {
                builder.AddAttribute(1, "Width", width);
            }
            if (visible.HasValue)
            {
                builder.AddAttribute(2, "Visible", visible);
            }
            if (showInChooser)
            {
                builder.AddAttribute(3, "VisibleInColumnChooser", true);
            }
            if (groupable.HasValue)
            {
                builder.AddAttribute(4, "Groupable", groupable.Value);
            }
            if (displayFormat != null)
            {
                builder.AddAttribute(5, "DisplayFormat", displayFormat);
            }
            builder.AddAttribute(6, "Field", field);
            builder.AddAttribute(7, "Title", title);
            if (textAlign.HasValue)
            {
                builder.AddAttribute(8, "TextAlign", textAlign);
            }
            if (template != null)
            {
                builder.AddAttribute(9, "Template", template);
            }
            if (filterTemplate != null)
            {
                builder.AddAttribute(10, "FilterMenuTemplate", filterTemplate);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds a column filter menu holding a multi-select over the given options. Picks are
        /// written back through HandleSelectFilterValueChanged for the named member, and the
        /// current picks are read through GetSelectFilterValues.
        /// </summary>
        RenderFragment<FilterMenuTemplateContext> SelectFilterTemplate<TItem>(Func<List<TItem>> options, string entityName)
        {
            return columnFilterContext => filterBuilder =>
            {
                filterBuilder.OpenComponent<TelerikMultiSelect<TItem, string>>(0);
                // options() is called on every render of the filter menu, so it always shows the
                // latest list.
                filterBuilder.AddAttribute(1, "Data", options());
                // The selected values are rebuilt from the live filter descriptors, so the menu
                // reflects the filter the grid is actually applying.
                filterBuilder.AddAttribute(2, "Value", GetSelectFilterValues(columnFilterContext));
                filterBuilder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, values => HandleSelectFilterValueChanged(values, columnFilterContext, entityName)));
                // Name is both the displayed text and the value, so the filter compares the
                // column's text to option names, not to Ids.
                filterBuilder.AddAttribute(4, "TextField", "Name");
                filterBuilder.AddAttribute(5, "Filterable", true);
                filterBuilder.AddAttribute(6, "ValueField", "Name");
                filterBuilder.CloseComponent();
            };
        }
    }
}
