/*
 * Shows a Blazor report page with a server-paged grid of student account ledger transactions,
 * built by hand with RenderTreeBuilder. On init it loads the campus, status, program and advisor
 * lists in parallel; these feed the multi-select filter menus of several columns. The grid's
 * OnRead handler posts the Telerik DataSourceRequest to StudentAccountsAPI and unpacks the
 * returned envelope into flat rows or groups. On a 200 response it also stores that request and
 * the total count, which the Excel export reuses. The selection and total row count go to a tools
 * component in the card header.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.Extensions.Localization;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Security;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts
{
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/transactions")]
    public class AccountLedgerTransactions : ComponentBase
    {
        [CascadingParameter]
        bool isReadonly { get; set; }

        /// <summary>
        /// Cascaded from an ancestor and dereferenced without a null check by the export and filter
        /// handlers, so an ancestor must supply it.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /**********************************************************/
        /* Injectable Attributes/Services
        /**********************************************************/
        [Inject] IAdvisorsService _advisorService { get; set; }
        /// <summary>
        /// Used here for one call, to the browser-side downloadFileFromStream function during Excel
        /// export.
        /// </summary>
        [Inject] IJSRuntime _jsRuntime { get; set; }
        [Inject] IRolesService _rolesService { get; set; }
        [Inject] IUsersService _userService { get; set; }
        [Inject] IStudentGroupsService _studentGroupService { get; set; }
        /// <summary>
        /// Used by the Name column link to move to a student's account page.
        /// </summary>
        [Inject] NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// Every column title, toolbar label and notification text is looked up through this by
        /// key.
        /// </summary>
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Creates the named clients AcademicsAPI (reference lists) and StudentAccountsAPI (query
        /// and export).
        /// </summary>
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }

        /**********************************************************/
        /* Local Attributes                                      */
        /**********************************************************/
        TelerikGrid<AccountLedgerTransactionGridResultModel>? transactionGridRef { get; set; }
        GridSettingsComponent<AccountLedgerTransactionGridResultModel>? transactionGridSettings { get; set; }

        /// <summary>
        /// Two-way bound to the grid through SelectedItems and SelectedItemsChanged, passed to the
        /// header tools component, and reset to empty whenever filters change.
        /// </summary>
        IEnumerable<AccountLedgerTransactionGridResultModel> gridSelectedItems { get; set; } = new List<AccountLedgerTransactionGridResultModel>();

        /// <summary>
        /// A new list is built on each read, and it is handed to the pager as the page-size
        /// choices.
        /// </summary>
        List<int?> _gridPageSizes { get { return new List<int?> { 15, 30, 50, 100 }; } }

        /// <summary>
        /// Starts at 15, the first pager option, and is updated through PageSizeChanged so the
        /// value survives re-renders.
        /// </summary>
        int pageSize { get; set; } = 15;
        bool _showHoldsPage { get; set; } = false;

        /// <summary>
        /// Area and EmailOrigin are passed unchanged to GridStudentToolsComponent.
        /// </summary>
        string Area { get; set; } = "StudentAccounts";
        string EmailOrigin { get; set; } = "TransactionsList";

        List<int> studentIds { get; set; } = new List<int>();

        string _resultsGridHeight { get; set; } = "0px";
        string searchCardClass { get; set; }
        bool loaderVisible { get; set; }
        string loaderText { get; set; }
        /// <summary>
        /// Request from the most recent read that returned 200. Export posts this same object, so
        /// exported rows follow the grid's last filters, sorts and groups. It is null until the
        /// first such read.
        /// </summary>
        DataSourceRequest? _lastSearchRequest { get; set; }
        /// <summary>
        /// Total item count from the last 200 read, shown in the export loader text.
        /// </summary>
        int _lastSearchCount { get; set; }

        /// <summary>
        /// Mirrors the last total count so the header tools component can show it as TotalRows.
        /// </summary>
        public int gridTotalRows { get; set; } = 0;

        /// <summary>
        /// The four option lists start empty and are replaced with new sorted lists by
        /// InitializeLists. Because SelectFilterTemplate takes the list reference at render time,
        /// the next render picks up the filled lists.
        /// </summary>
        List<SelectOptionModel> _advisors { get; set; } = new List<SelectOptionModel>();
        List<SelectOptionModel> _campuses { get; set; } = new List<SelectOptionModel>();
        List<SelectOptionModel> _programs { get; set; } = new List<SelectOptionModel>();
        List<SelectOptionModel> _statuses { get; set; } = new List<SelectOptionModel>();


        /**********************************************************/
        /* Methods
        /**********************************************************/

        protected async override Task OnInitializedAsync()
        {
            // Blazor renders once before this await completes and renders again afterwards, so the
            // filter menus only have options after the second render.
            await InitializeLists();
        }

        public async Task InitializeLists()
        {
            // The using declaration disposes the client when the method ends, which comes after
            // WhenAll and its continuation finish.
            using var client = this._httpClientFactory.CreateClient("AcademicsAPI");

            // The three reference requests and the advisor call are started without awaiting, so
            // all four run at the same time.
            Task<SelectOptionModel[]> campusesTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Campuses?activeOnly=false");
            Task<SelectOptionModel[]> statusesTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Statuses?activeOnly=false");
            Task<SelectOptionModel[]> programsTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Programs?activeOnly=false");
            Task<List<AdvisorListModel>> advisorsTask = _advisorService.GetListAsync(false);

            // The continuation runs only after all four tasks have completed, so reading Result
            // there does not block. Awaiting the continuation's task makes the method finish after
            // the four lists are assigned.
            await Task.WhenAll(campusesTask, statusesTask, programsTask, advisorsTask).ContinueWith(_antecedent =>
            {
                // Sorted by Name so the filter dropdowns list options alphabetically.
                this._campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
                this._statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
                this._programs = programsTask.Result.OrderBy(o => o.Name).ToList();
                // Advisors are projected to SelectOptionModel, copying Id, Name and Code, so the
                // same multi-select filter template serves all six advisor columns.
                this._advisors = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel() { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
            });
        }

        /// <summary>
        /// Click handler for the Name column button. A StudentId of 42 leads to
        /// /students/42/account. The false argument leaves forceLoad off, so navigation stays
        /// inside the app.
        /// </summary>
        private void HandleDetailItemEditClick(AccountLedgerTransactionGridResultModel item)
        {
            if (item.StudentId != null)
                this._navigationManager.NavigateTo($"/students/{item.StudentId}/account", false);
            else
                this._navigationManager.NavigateTo($"/admissions/applicants/{item.StudentId}/payments", false);
        }

        /// <summary>
        /// Shows the loader, posts the remembered search request to the export endpoint, and
        /// streams the resulting workbook to the browser as accounttransactions.xlsx. A success or
        /// error notification follows, and the loader is hidden on both paths.
        /// </summary>
        private async Task ExportToExcel(GridCommandEventArgs args)
        {
            // With 250 rows in the last result, the text becomes the localized EXPORTING string,
            // then 250, then the ROWS_TO_EXCEL string and an ellipsis.
            loaderText = $"{_loc["EXPORTING"]} {_lastSearchCount} {_loc["ROWS_TO_EXCEL"]}...";
            loaderVisible = true;

            var client = _httpClientFactory.CreateClient("StudentAccountsAPI");

            HttpResponseMessage httpResponse = await client.PostAsJsonAsync<DataSourceRequest>("Transactions/ExcelExport", _lastSearchRequest);
            if (httpResponse.IsSuccessStatusCode)
            {
                // The response stream is wrapped in a DotNetStreamReference so the browser
                // function can read it. The using disposes the reference after the interop call
                // returns.
                var fileStream = httpResponse.Content.ReadAsStream();
                using var streamRef = new DotNetStreamReference(fileStream);
                await this._jsRuntime.InvokeVoidAsync("downloadFileFromStream", "accounttransactions.xlsx", streamRef);
                this.notifier.ShowSuccess(_loc["EXPORT_COMPLETE"]);
            }
            else
                this.notifier.ShowError(_loc["EXPORT_TO_EXCEL_FAILED"]);

            loaderVisible = false;
        }

        /// <summary>
        /// The grid calls this on every page, sort, filter, group, search or Rebind. Page state,
        /// the remembered request and the counts change only when the server answers 200; any other
        /// status leaves args.Data unset.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            var client = this._httpClientFactory.CreateClient("StudentAccountsAPI");

            HttpResponseMessage httpResponse = await client.PostAsJsonAsync<DataSourceRequest>("Transactions/Query", args.Request);
            if (httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Stored only after a 200, so export always reuses a request the server accepted.
                _lastSearchRequest = args.Request;

                DataEnvelope<AccountLedgerTransactionGridResultModel> dataEnvelope = await httpResponse.Content.ReadFromJsonAsync<DataEnvelope<AccountLedgerTransactionGridResultModel>>();
                _lastSearchCount = dataEnvelope.TotalItemCount;

                // When the user has grouped by any column, the server's GroupedData must be turned
                // into AggregateFunctionsGroup objects before the grid can draw group rows.
                // Otherwise the envelope's flat current-page rows are used.
                if (args.Request.Groups.Count > 0)
                {
                    List<AggregateFunctionsGroup> groups = GroupDataHelpers.DeserializeGroups<AccountLedgerTransactionGridResultModel>(dataEnvelope.GroupedData);

                    args.Data = groups.Cast<object>().ToList();
                }
                else
                {
                    args.Data = dataEnvelope.CurrentPageData.Cast<object>().ToList();
                }

                // Drives the pager. For example, 120 total items at page size 15 give 8 pages.
                args.Total = dataEnvelope.TotalItemCount;
                gridTotalRows = dataEnvelope.TotalItemCount;
            }
        }

        private void HandleRefreshClick()
        {
            RefreshGrid();
        }

        /// <summary>
        /// Makes the grid raise OnRead again with its current paging, sorting and filter state. The
        /// reference is set by the component reference capture during rendering.
        /// </summary>
        private void RefreshGrid()
        {
            this.transactionGridRef.Rebind();
        }

        private void HandleGridStateChanged(GridStateEventArgs<AccountLedgerTransactionGridResultModel> args)
        {
            // A filter change can exclude rows that were selected, so the selection is cleared
            // instead of kept across result sets.
            if (args.PropertyName == "FilterDescriptors")
            {
                gridSelectedItems = new List<AccountLedgerTransactionGridResultModel>();
            }
        }

        /// <summary>
        /// Rewrites a column's filter-menu composite descriptor to match the multi-select, with one
        /// IsEqualTo string descriptor per chosen value joined by OR. For example, choosing Active
        /// and Graduated for Status yields Status == Active OR Status == Graduated.
        /// </summary>
        private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
        {
            var rootFilter = context.FilterDescriptor;

            // make sure that the filters in Telerik FilterMenu stay correct
            rootFilter.LogicalOperator = FilterCompositionLogicalOperator.Or;

            // remove all other filters from the filter menu
            var fieldName = entityName;
            // The count is captured before the loop and element 0 is removed on each pass, so the
            // collection empties without index shifting. Three existing descriptors mean three
            // removals.
            for (int i = 0, count = rootFilter.FilterDescriptors.Count(); i < count; i++)
            {
                rootFilter.FilterDescriptors.Remove(rootFilter.FilterDescriptors.ElementAt(0));
            }

            // The check comes after clearing, so a null field name leaves the menu with no
            // conditions and shows an error message.
            if (fieldName == null)
            {
                this.notifier.ShowError("Reopen filter menu");
                return;
            };

            // An empty selection adds nothing, leaving the composite without conditions.
            foreach (var item in listValues)
            {
                rootFilter.FilterDescriptors.Add(new FilterDescriptor()
                {
                    Member = fieldName,
                    Operator = FilterOperator.IsEqualTo,
                    Value = item,
                    MemberType = typeof(string)
                });
            }
        }

        /// <summary>
        /// Reads the values back out of the column's current descriptors so the multi-select shows
        /// the existing choices when the filter menu is reopened. Descriptors with a null Value are
        /// skipped, and the others are converted with ToString.
        /// </summary>
        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            List<string> returnList = new List<string>();
            foreach (FilterDescriptor filter in context.FilterDescriptor.FilterDescriptors.ToList())
            {
                if (filter.Value != null)
                    returnList.Add(filter.Value.ToString());
            }
            return returnList;
        }

        /**********************************************************/
        /* Rendering
        /**********************************************************/

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per call site so Blazor's diffing can match frames
            // between renders. Each nested fragment has its own builder and starts again from 0.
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
            builder.AddAttribute(9, "class", "p-2");
            builder.OpenComponent<TelerikCard>(10);
            builder.AddAttribute(11, "Class", searchCardClass);
            // The card content is an inline fragment that delegates the header and body to
            // separate methods, each with its own sequence numbering.
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(0);
                cardBuilder.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardHeader);
                cardBuilder.CloseComponent();
                cardBuilder.OpenComponent<CardBody>(2);
                cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Page-level CSS for list view padding and layout, top alignment, and a card-hidden
            // class that hides an element while keeping its space.
            builder.AddMarkupContent(13, "<style>\n    .k-listview-header,\n    .k-listview-content {\n        padding: 20px;\n    }\n\n    .k-listview-content {\n        padding: 20px;\n        display: grid;\n        grid-template-columns: repeat(auto-fill, 250px);\n        gap: 30px 20px;\n    }\n\n    .top {\n        vertical-align: top;\n    }\n\n    .card-hidden {\n        visibility: hidden;\n    }\n\n</style>");
        }

        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "h5");
            builder.AddContent(2, _loc["Account Transactions"].Value);
            builder.CloseElement();

            // On the first render transactionGridRef is still null, because the reference capture
            // runs only after the grid is built. The component receives the real reference on a
            // later render.
            builder.OpenComponent<GridStudentToolsComponent<AccountLedgerTransactionGridResultModel>>(3);
            builder.AddAttribute(4, "TotalRows", gridTotalRows);
            builder.AddAttribute(5, "SettingsKey", "AccountLedgerTransactionGridSettings");
            builder.AddAttribute(6, "SelectedItems", gridSelectedItems);
            builder.AddAttribute(7, "GridRef", transactionGridRef);
            builder.AddAttribute(8, "Area", Area);
            builder.AddAttribute(9, "EmailOrigin", EmailOrigin);
            builder.CloseComponent();
        }

        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "width: 100%; height: calc(100vh - 15rem);");

            // All data comes through OnRead, so paging, sorting, grouping, filtering and search
            // are all resolved by the server from the posted request.
            builder.OpenComponent<TelerikGrid<AccountLedgerTransactionGridResultModel>>(2);
            builder.AddAttribute(3, "Pageable", true);
            builder.AddAttribute(4, "Sortable", true);
            builder.AddAttribute(5, "Height", "100%");
            builder.AddAttribute(6, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
            builder.AddAttribute(7, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<AccountLedgerTransactionGridResultModel>>(this, HandleGridStateChanged));
            builder.AddAttribute(8, "Resizable", true);
            builder.AddAttribute(9, "Reorderable", true);
            builder.AddAttribute(10, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddAttribute(11, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddAttribute(12, "ShowColumnMenu", true);
            builder.AddAttribute(13, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(14, "Groupable", true);
            builder.AddAttribute(15, "SortMode", SortMode.Multiple);
            builder.AddAttribute(16, "Width", "100%");
            builder.AddAttribute(17, "PageSize", pageSize);
            // Stores the chosen size so the next render passes it back as PageSize instead of
            // resetting to the previous value.
            builder.AddAttribute(18, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));
            builder.AddAttribute(19, "SelectedItems", gridSelectedItems);
            builder.AddAttribute(20, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<AccountLedgerTransactionGridResultModel>>(this, items => gridSelectedItems = items));
            builder.AddAttribute(21, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            builder.AddAttribute(22, "GridSettings", (RenderFragment)RenderGridSettings);
            builder.AddAttribute(23, "GridColumns", (RenderFragment)RenderGridColumns);
            // Assigns transactionGridRef once the grid instance exists, which RefreshGrid and the
            // header tools depend on.
            builder.AddComponentReferenceCapture(24, value => transactionGridRef = (TelerikGrid<AccountLedgerTransactionGridResultModel>)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderToolBar(RenderTreeBuilder builder)
        {
            // The spacer pushes the search box and buttons to the far end of the toolbar.
            builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<GridSearchBox>(1);
            // Typing waits 200 ms after the last keystroke before the grid raises OnRead with the
            // search filter.
            builder.AddAttribute(2, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(3);
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, ExportToExcel));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(iconBuilder =>
                iconBuilder.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(6);
            builder.AddAttribute(7, "Title", _loc["REFRESH"].Value);
            builder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(iconBuilder =>
                iconBuilder.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        private void RenderGridSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(0);
            builder.AddAttribute(1, "InputType", PagerInputType.Input);
            builder.AddAttribute(2, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCheckboxColumn>(0);
            builder.AddAttribute(1, "SelectAll", true);
            builder.AddAttribute(2, "SelectAllMode", GridSelectAllMode.All);
            builder.CloseComponent();

            // Field names must match AccountLedgerTransactionGridResultModel properties, because
            // the grid sends them to the server as member names for sorting, filtering and
            // grouping.
            AddColumn(builder, "Name", "NAME", "140px", template: NameTemplate);
            AddColumn(builder, "LastName", "LAST_NAME", "110px", hidden: true);
            AddColumn(builder, "FirstName", "FIRST_NAME", "110px", hidden: true);
            AddColumn(builder, "PreferredName", "PREFERRED_NAME", "110px", hidden: true);
            AddColumn(builder, "StudentIdentifier", "STUDENT_NUMBER", "130px");
            AddColumn(builder, "TransactionDateTime", "DATE", "130px", template: DateTemplate);
            AddColumn(builder, "TransactionType", "TRANSACTION_TYPE", "180px", filterMenuType: FilterMenuType.Menu);
            AddColumn(builder, "TransactionNumber", "TRX", "100px");
            AddColumn(builder, "Description", "DESCRIPTION", "280px");
            AddColumn(builder, "ReferenceNumber", "REFERENCE_N", "160px");
            AddColumn(builder, "ChargeAmount", "CHARGE", "130px", textAlign: ColumnTextAlign.Right, template: ChargeTemplate);
            AddColumn(builder, "PaymentAmount", "PAYMENT", "130px", textAlign: ColumnTextAlign.Right, template: PaymentTemplate);
            AddColumn(builder, "Term", "TERM", "230px", filterMenuType: FilterMenuType.Menu);
            AddColumn(builder, "StartTerm", "START_TERM", "230px", filterMenuType: FilterMenuType.Menu);
            // Status, Campus, Program and the advisor columns filter by picking names from the
            // loaded lists rather than typing free text.
            AddColumn(builder, "Status", "STUDENT_STATUS", "150px", filterMenuTemplate: SelectFilterTemplate(_statuses, "Status"));
            AddColumn(builder, "Campus", "CAMPUS", "150px", filterMenuTemplate: SelectFilterTemplate(_campuses, "Campus"));
            AddColumn(builder, "Program", "PROGRAM", "150px", filterMenuTemplate: SelectFilterTemplate(_programs, "Program"));
            AddColumn(builder, "Notes", "NOTES", "230px", filterMenuType: FilterMenuType.Menu);
            AddColumn(builder, "AcademicsAdvisor", "ACADEMICS_ADVISOR", "120px", hidden: true, filterMenuTemplate: SelectFilterTemplate(_advisors, "AcademicsAdvisor"));
            AddColumn(builder, "AdmissionsAdvisor", "ADMISSIONS_ADVISOR", "120px", hidden: true, filterMenuTemplate: SelectFilterTemplate(_advisors, "AdmissionsAdvisor"));
            AddColumn(builder, "CareerServicesAdvisor", "CAREER_SERVICES_ADVISOR", "120px", hidden: true, filterMenuTemplate: SelectFilterTemplate(_advisors, "CareerServicesAdvisor"));
            AddColumn(builder, "FinancialAidAdvisor", "FINANCIAL_AID_ADVISOR", "120px", hidden: true, filterMenuTemplate: SelectFilterTemplate(_advisors, "FinancialAidAdvisor"));
            AddColumn(builder, "InternationalAdvisor", "INTERNATIONAL_ADVISOR", "120px", hidden: true, filterMenuTemplate: SelectFilterTemplate(_advisors, "InternationalAdvisor"));
            AddColumn(builder, "StudentAccountAdvisor", "STUDENT_ACCOUNT_ADVISOR", "120px", hidden: true, filterMenuTemplate: SelectFilterTemplate(_advisors, "StudentAccountAdvisor"));
        }

        /// <summary>
        /// Builds one GridColumn with a fixed sequence number for each optional attribute, so
        /// skipping an attribute does not shift the others between renders. Hidden columns start
        /// invisible but stay listed in the column chooser so users can show them.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, string field, string titleKey, string width, bool hidden = false,
            FilterMenuType? filterMenuType = null, ColumnTextAlign? textAlign = null,
            RenderFragment<object>? template = null, RenderFragment<FilterMenuTemplateContext>? filterMenuTemplate = null)
        {
            builder.OpenComponent<GridColumn>(0);
            if (hidden)
            {
                builder.AddAttribute(1, "Visible", false);
                builder.AddAttribute(2, "VisibleInColumnChooser", true);
            }
            builder.AddAttribute(3, "Width", width);
            builder.AddAttribute(4, "Field", field);
            builder.AddAttribute(5, "Title", _loc[titleKey].Value);
            if (filterMenuType.HasValue)
                builder.AddAttribute(6, "FilterMenuType", filterMenuType.Value);
            if (textAlign.HasValue)
                builder.AddAttribute(7, "TextAlign", textAlign.Value);
            if (template != null)
                builder.AddAttribute(8, "Template", template);
            if (filterMenuTemplate != null)
                builder.AddAttribute(9, "FilterMenuTemplate", filterMenuTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the name as a link-styled button that opens the student's page. The pattern
        /// match renders nothing when the context is not a transaction row.
        /// </summary>
        private RenderFragment NameTemplate(object context) => builder =>
        {
            if (context is AccountLedgerTransactionGridResultModel item)
            {
                builder.OpenElement(0, "button");
                builder.AddAttribute(1, "style", "white-space: nowrap;");
                builder.AddAttribute(2, "class", "btn btn-link");
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                builder.OpenElement(4, "span");
                builder.AddContent(5, item.Name);
                builder.CloseElement();
                builder.CloseElement();
            }
        };

        private RenderFragment DateTemplate(object context) => builder =>
        {
            var item = context as AccountLedgerTransactionGridResultModel;
            builder.OpenElement(0, "span");
            builder.AddContent(1, item.TransactionDate.ToShortDateString());
            builder.CloseElement();
        };

        private RenderFragment ChargeTemplate(object context) => builder =>
        {
            var item = context as AccountLedgerTransactionGridResultModel;
            // Only rows flagged C show a charge, formatted as currency in the current culture; for
            // example, 125.5 shows as $125.50 under en-US. Other rows get an empty span.
            if (item.ChargeOrPayment == "C")
            {
                builder.OpenElement(0, "span");
                builder.AddContent(1, item.ChargeAmount.ToString("c"));
                builder.CloseElement();
            }
            else
                builder.AddMarkupContent(2, "<span></span>");
        };

        private RenderFragment PaymentTemplate(object context) => builder =>
        {
            var item = context as AccountLedgerTransactionGridResultModel;
            // Mirrors ChargeTemplate: only rows flagged P show PaymentAmount as currency, and
            // other rows get an empty span.
            if (item.ChargeOrPayment == "P")
            {
                builder.OpenElement(0, "span");
                builder.AddContent(1, item.PaymentAmount.ToString("c"));
                builder.CloseElement();
            }
            else
                builder.AddMarkupContent(2, "<span></span>");
        };

        /// <summary>
        /// Curried so the option list and field name are fixed when the columns are built, while
        /// the filter context arrives each time the menu renders. Both TextField and ValueField are
        /// Name, so the chosen values are names that are compared to the column's string values.
        /// </summary>
        private RenderFragment<FilterMenuTemplateContext> SelectFilterTemplate(List<SelectOptionModel> options, string fieldName) => context => builder =>
        {
            builder.OpenComponent<TelerikMultiSelect<SelectOptionModel, string>>(0);
            builder.AddAttribute(1, "Data", options);
            builder.AddAttribute(2, "Value", GetSelectFilterValues(context));
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, values => HandleSelectFilterValueChanged(values, context, fieldName)));
            builder.AddAttribute(4, "TextField", "Name");
            builder.AddAttribute(5, "Filterable", true);
            builder.AddAttribute(6, "ValueField", "Name");
            builder.CloseComponent();
        };
    }
}
