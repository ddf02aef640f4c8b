/*
 * Shows student funding records in a Telerik grid that is built by hand in BuildRenderTree, with
 * server-side paging, sorting, grouping, filtering and search. On initialization it loads
 * reference lists (campuses, statuses, programs, terms, shifts, advisors) in parallel, and several
 * column filter menus offer those lists as multi-select options. Each grid read posts the grid's
 * request to the student accounts API. A single shared CancellationTokenSource cancels an older
 * in-flight read and also switches the toolbar between a loading/cancel view and the
 * search/export/refresh view. The total row count, the selection and the grid reference are passed
 * to the header tools component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts
{
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/funding")]
    public class FundingGridReport : ComponentBase
    {
        /// <summary>
        /// Used only to call the browser's window open function, which shows a student's summary
        /// page in a new tab.
        /// </summary>
        [Inject]
        private IJSRuntime JsRuntime { get; set; }
        [Inject]
        private IAdvisorsService _advisorService { get; set; }
        [Inject]
        private ICatalogsService _catalogService { get; set; }
        [Inject]
        private IShiftsService _shiftService { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject]
        private IProgramsService _programService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Cascaded from an ancestor; here it only turns off the Excel export button.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Filled by the reference capture in RenderCardBody after the grid renders, so it stays
        /// null until the grid has rendered once.
        /// </summary>
        TelerikGrid<FundingQueryModel> _resultsGridRef { get; set; }
        /// <summary>
        /// Expression-bodied, so a new list is built each time the pager settings read it; the
        /// numeric sizes match the initial pageSize of 15.
        /// </summary>
        List<int?> _gridPageSizes => new List<int?>() { 15, 30, 50, 100, null };
        /// <summary>
        /// Copied from each successful read's Total so the header tools can show the row count.
        /// </summary>
        int gridTotalRows { get; set; }

        GridSettingsComponent<FundingQueryModel> _resultsGridSettings { get; set; }


        /// <summary>
        /// Bound both ways through the grid's PageSize and PageSizeChanged parameters, so a size
        /// picked in the pager survives re-renders of this component.
        /// </summary>
        int pageSize { get; set; } = 15;
        /// <summary>
        /// Property names the toolbar search box matches against; nameof keeps them tied to the
        /// model's members.
        /// </summary>
        string[] searchFields = new string[] { nameof(FundingQueryModel.StudentIdentifier), nameof(FundingQueryModel.FullName), nameof(FundingQueryModel.ProgramName), nameof(FundingQueryModel.TermName), nameof(FundingQueryModel.Type) };

        /// <summary>
        /// Shared by the grid and the header tools; SelectedItemsChanged replaces the whole
        /// collection instead of changing it in place.
        /// </summary>
        IEnumerable<FundingQueryModel> gridSelectedItems { get; set; } = new List<FundingQueryModel>();

        /// <summary>
        /// Sequence numbers restart inside each RenderFragment, because every fragment has its own
        /// builder and its own diff.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", new RenderFragment(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(2);
                cardBuilder.AddAttribute(3, "ChildContent", new RenderFragment(RenderCardHeader));
                cardBuilder.CloseComponent();
                cardBuilder.OpenComponent<CardBody>(4);
                cardBuilder.AddAttribute(5, "ChildContent", new RenderFragment(RenderCardBody));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// On the first render _resultsGridRef is still null, since component references are only
        /// set after rendering; a later re-render of this component passes the captured grid.
        /// </summary>
        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "h5");
            builder.AddContent(2, _loc["Student Funding"].Value);
            builder.CloseElement();

            builder.OpenComponent<GridStudentToolsComponent<FundingQueryModel>>(3);
            builder.AddComponentParameter(4, "TotalRows", gridTotalRows);
            builder.AddComponentParameter(5, "SelectedItems", gridSelectedItems);
            builder.AddComponentParameter(6, "GridRef", _resultsGridRef);
            builder.AddComponentParameter(7, "Area", "ReportingTools");
            builder.AddComponentParameter(8, "ReportName", "Funding");
            builder.CloseComponent();
        }

        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The grid below uses Height 100%, so this box sets its real height: the viewport
            // height minus 15rem.
            builder.AddAttribute(1, "style", "width: 100%; height: calc(100vh - 15rem);");

            builder.OpenComponent<TelerikGrid<FundingQueryModel>>(2);
            // With OnRead the grid keeps no data of its own; every page, sort, filter, group or
            // search change calls ReadDataItems with the new request.
            builder.AddComponentParameter(3, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
            builder.AddComponentParameter(4, "Sortable", true);
            builder.AddComponentParameter(5, "Pageable", true);
            builder.AddComponentParameter(6, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddComponentParameter(7, "Width", "100%");
            builder.AddComponentParameter(8, "Height", "100%");
            builder.AddComponentParameter(9, "Resizable", true);
            builder.AddComponentParameter(10, "Groupable", true);
            builder.AddComponentParameter(11, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(12, "ShowColumnMenu", true);
            builder.AddComponentParameter(13, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddComponentParameter(14, "SortMode", SortMode.Multiple);
            builder.AddComponentParameter(15, "Reorderable", true);
            builder.AddComponentParameter(16, "SelectedItems", gridSelectedItems);
            // An EventCallback created with this re-renders this component after the update, so
            // the header tools receive the new selection.
            builder.AddComponentParameter(17, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<FundingQueryModel>>(this, (IEnumerable<FundingQueryModel> value) => gridSelectedItems = value));
            builder.AddComponentParameter(18, "PageSize", pageSize);
            builder.AddComponentParameter(19, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => pageSize = value));
            builder.AddAttribute(20, "GridSettings", new RenderFragment(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<GridPagerSettings>(21);
                settingsBuilder.AddComponentParameter(22, "InputType", PagerInputType.Input);
                settingsBuilder.AddComponentParameter(23, "PageSizes", _gridPageSizes);
                settingsBuilder.CloseComponent();
            }));
            builder.AddAttribute(24, "GridExport", new RenderFragment(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(25);
                exportBuilder.AddComponentParameter(26, "FileName", "studentfirst-funding-export");
                // Exports every page of the result rather than only the page on screen.
                exportBuilder.AddComponentParameter(27, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddAttribute(28, "GridToolBarTemplate", new RenderFragment(RenderToolBar));
            builder.AddAttribute(29, "GridColumns", new RenderFragment(RenderColumns));
            // Stores the grid instance for RefreshGrid and for the header tools.
            builder.AddComponentReferenceCapture(30, gridRef => _resultsGridRef = (TelerikGrid<FundingQueryModel>)gridRef);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// A non-null cts means a read is in flight: the toolbar then shows a loading label, a
        /// spinner and a cancel button in place of search, export and refresh.
        /// </summary>
        private void RenderToolBar(RenderTreeBuilder builder)
        {
            if (cts != null)
            {
                builder.OpenElement(0, "span");
                builder.AddContent(1, _loc["LOADING"].Value);
                builder.AddContent(2, " \u00A0");
                builder.CloseElement();
                builder.OpenComponent<TelerikLoader>(3);
                builder.CloseComponent();
                builder.OpenComponent<TelerikButton>(4);
                builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                builder.AddAttribute(6, "ChildContent", new RenderFragment(buttonBuilder =>
                {
                    buttonBuilder.AddMarkupContent(7, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                    buttonBuilder.AddContent(8, _loc["CANCEL"].Value);
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(9, "<span class=\"k-toolbar-spacer\"></span>");
                builder.OpenComponent<GridSearchBox>(10);
                builder.AddComponentParameter(11, "Fields", searchFields);
                // The search waits one second after the last keystroke before it filters, so
                // typing a word triggers a single read rather than one per character.
                builder.AddComponentParameter(12, "DebounceDelay", 1000);
                builder.CloseComponent();

                builder.OpenComponent<GridCommandButton>(13);
                builder.AddComponentParameter(14, "Enabled", !isReadonly);
                builder.AddComponentParameter(15, "Command", "ExcelExport");
                builder.AddAttribute(16, "ChildContent", new RenderFragment(buttonBuilder =>
                {
                    buttonBuilder.OpenElement(17, "i");
                    buttonBuilder.AddAttribute(18, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    buttonBuilder.AddAttribute(19, "style", "color: green;");
                    buttonBuilder.AddAttribute(20, "class", "far fa-file-excel");
                    buttonBuilder.CloseElement();
                }));
                builder.CloseComponent();

                builder.OpenComponent<GridCommandButton>(21);
                builder.AddComponentParameter(22, "Title", _loc["REFRESH"].Value);
                // Refresh rebinds the grid, which calls ReadDataItems again with the grid's
                // current paging, sort and filter state.
                builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshGrid));
                builder.AddAttribute(24, "ChildContent", new RenderFragment(buttonBuilder =>
                {
                    buttonBuilder.AddMarkupContent(25, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Each AddColumn call wraps its column in its own region, so the fixed inner sequence
        /// numbers 0 to 14 cannot clash with the outer numbers 16 to 43 passed in.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCheckboxColumn>(0);
            builder.AddComponentParameter(1, "ShowColumnMenu", true);
            builder.AddComponentParameter(2, "ShowColumnChooser", true);
            builder.AddComponentParameter(3, "VisibleInColumnChooser", true);
            builder.AddComponentParameter(4, "SelectAll", true);
            builder.AddComponentParameter(5, "SelectAllMode", GridSelectAllMode.All);
            builder.CloseComponent();

            //STUDENT
            builder.OpenComponent<GridColumn>(6);
            builder.AddComponentParameter(7, "Width", "150px");
            builder.AddComponentParameter(8, "Field", nameof(FundingQueryModel.FullName));
            builder.AddComponentParameter(9, "Title", _loc["STUDENT_NAME"].Value);
            // The template gets the row as object; if it is not a FundingQueryModel, nothing is
            // rendered for that cell.
            builder.AddAttribute(10, "Template", new RenderFragment<object>(nameContext => templateBuilder =>
            {
                if (nameContext is FundingQueryModel item)
                {
                    templateBuilder.OpenElement(11, "button");
                    templateBuilder.AddAttribute(12, "class", "btn-link");
                    templateBuilder.AddAttribute(13, "style", "white-space: nowrap;");
                    // The lambda captures this row's item, so each name button opens its own
                    // student's summary.
                    templateBuilder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => HandleDetailItemEditClick(item))));
                    templateBuilder.AddContent(15, item.FullName);
                    templateBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            AddColumn(builder, 16, nameof(FundingQueryModel.StudentIdentifier), "STUDENT_IDENTIFIER", "150px");
            AddColumn(builder, 17, nameof(FundingQueryModel.PaymentOrAward), "PAYMENT_PLAN_OR_AWARD", "150px");
            AddColumn(builder, 18, nameof(FundingQueryModel.Type), "TYPE", "150px");
            // Term name and term code share the _terms options; filterValueField chooses which
            // option property is shown and becomes the filter value, e.g. "Name" compares TermName
            // with option names and "Code" compares TermCode with option codes.
            AddColumn(builder, 19, nameof(FundingQueryModel.TermName), "TERM", "150px", filterOptions: () => _terms, filterValueField: "Name");
            AddColumn(builder, 20, nameof(FundingQueryModel.TermCode), "TERM_CODE", "150px", visible: false, filterOptions: () => _terms, filterValueField: "Code");
            AddColumn(builder, 21, nameof(FundingQueryModel.ScheduledDate), "SCHEDULED_DATE", "150px");
            AddColumn(builder, 22, nameof(FundingQueryModel.Amount), "AMOUNT", "150px", displayFormat: "{0:c}");
            AddColumn(builder, 23, nameof(FundingQueryModel.Status), "STATUS", "150px");
            AddColumn(builder, 24, nameof(FundingQueryModel.StudentAcademicYear), "STUDENT_ACADEMIC_YEAR", "150px");
            AddColumn(builder, 25, nameof(FundingQueryModel.StudenPaymentPeriod), "STUDEN_PAYMENT_PERIOD", "150px");
            AddColumn(builder, 26, nameof(FundingQueryModel.DateAdded), "DATE_ADDED", "150px");

            AddColumn(builder, 27, nameof(FundingQueryModel.StudentStatusName), "STUDENT_STATUS", "150px", visible: false, filterOptions: () => _statuses, filterValueField: "Name");
            AddColumn(builder, 28, nameof(FundingQueryModel.StudentStatusCode), "STUDENT_STATUS_CODE", "150px", visible: false, filterOptions: () => _statuses, filterValueField: "Code");
            // A null width leaves out the Width parameter, so this column uses the grid's default
            // width.
            AddColumn(builder, 29, nameof(FundingQueryModel.ProgramName), "PROGRAM", null, visible: false, filterOptions: () => _programs, filterValueField: "Name");
            AddColumn(builder, 30, nameof(FundingQueryModel.ProgramCode), "PROGRAM_CODE", "150px", visible: false, filterOptions: () => _programs, filterValueField: "Code");
            AddColumn(builder, 31, nameof(FundingQueryModel.CampusName), "CAMPUS", "150px", visible: false, filterOptions: () => _campuses, filterValueField: "Name");
            AddColumn(builder, 32, nameof(FundingQueryModel.CampusCode), "CAMPUS_CODE", "150px", visible: false, filterOptions: () => _campuses, filterValueField: "Code");
            AddColumn(builder, 33, nameof(FundingQueryModel.ShiftName), "SHIFT_NAME", "150px", visible: false, filterOptions: () => _shifts, filterValueField: "Name");
            AddColumn(builder, 34, nameof(FundingQueryModel.ShiftCode), "SHIFT_CODE", "150px", visible: false, filterOptions: () => _shifts, filterValueField: "Code");

            AddColumn(builder, 35, nameof(FundingQueryModel.StartDate), "START_DATE", "150px", visible: false);
            AddColumn(builder, 36, nameof(FundingQueryModel.ExpectedCompletionDate), "EXPECTED_COMPLETION_DATE", "150px", visible: false);
            AddColumn(builder, 37, nameof(FundingQueryModel.CompletionDate), "COMPLETION_DATE", "150px", visible: false);
            // The six advisor columns all filter on advisor names from the same _advisors list.
            AddColumn(builder, 38, nameof(FundingQueryModel.AcademicsAdvisor), "ACADEMICS_ADVISOR", "120px", visible: false, visibleInColumnChooser: true, filterOptions: () => _advisors, filterValueField: "Name");
            AddColumn(builder, 39, nameof(FundingQueryModel.AdmissionsAdvisor), "ADMISSIONS_ADVISOR", "120px", visible: false, visibleInColumnChooser: true, filterOptions: () => _advisors, filterValueField: "Name");
            AddColumn(builder, 40, nameof(FundingQueryModel.CareerServicesAdvisor), "CAREER_SERVICES_ADVISOR", "120px", visible: false, visibleInColumnChooser: true, filterOptions: () => _advisors, filterValueField: "Name");
            AddColumn(builder, 41, nameof(FundingQueryModel.FinancialAidAdvisor), "FINANCIAL_AID_ADVISOR", "120px", visible: false, visibleInColumnChooser: true, filterOptions: () => _advisors, filterValueField: "Name");
            AddColumn(builder, 42, nameof(FundingQueryModel.InternationalAdvisor), "INTERNATIONAL_ADVISOR", "120px", visible: false, visibleInColumnChooser: true, filterOptions: () => _advisors, filterValueField: "Name");
            AddColumn(builder, 43, nameof(FundingQueryModel.StudentAccountAdvisor), "STUDENT_ACCOUNT_ADVISOR", "120px", visible: false, visibleInColumnChooser: true, filterOptions: () => _advisors, filterValueField: "Name");
        }

        /// <summary>
        /// Each optional parameter is only passed to GridColumn when it is given, so a column
        /// without it keeps the grid's default for that setting.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, string width,
            bool? visible = null, bool? visibleInColumnChooser = null, string displayFormat = null,
            Func<List<SelectOptionModel>> filterOptions = null, string filterValueField = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            if (width != null)
            {
                builder.AddComponentParameter(1, "Width", width);
            }
            if (visible.HasValue)
            {
                builder.AddComponentParameter(2, "Visible", visible);
            }
            if (visibleInColumnChooser.HasValue)
            {
                builder.AddComponentParameter(3, "VisibleInColumnChooser", visibleInColumnChooser.Value);
            }
            builder.AddComponentParameter(4, "Field", field);
            if (displayFormat != null)
            {
                builder.AddComponentParameter(5, "DisplayFormat", displayFormat);
            }
            builder.AddComponentParameter(6, "Title", _loc[titleKey].Value);
            if (filterOptions != null)
            {
                // The options are taken through a Func and read each time the menu renders, so the
                // menu sees the list instances RefreshLists assigns after the first render rather
                // than the empty startup lists.
                builder.AddAttribute(7, "FilterMenuTemplate", new RenderFragment<FilterMenuTemplateContext>(columnFilterContext => filterBuilder =>
                {
                    filterBuilder.OpenComponent<TelerikMultiSelect<SelectOptionModel, string>>(8);
                    filterBuilder.AddComponentParameter(9, "Data", filterOptions());
                    // The selected values are rebuilt from the column's current filter descriptors
                    // each time, so reopening the menu shows the filter that is already applied.
                    filterBuilder.AddComponentParameter(10, "Value", GetSelectFilterValues(columnFilterContext));
                    filterBuilder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, (List<string> values) => { HandleSelectFilterValueChanged(values, columnFilterContext, field); }));
                    filterBuilder.AddComponentParameter(12, "TextField", filterValueField);
                    filterBuilder.AddComponentParameter(13, "AutoClose", true);
                    filterBuilder.AddComponentParameter(14, "ValueField", filterValueField);
                    filterBuilder.CloseComponent();
                }));
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Blazor renders once before this await completes, so the grid can start reading data
        /// while the lists are still loading; a filter menu opened before then shows an empty list.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshLists();
        }

        /// <summary>
        /// Start empty so filter menus never receive null before RefreshLists replaces them.
        /// </summary>
        List<SelectOptionModel> _programs { get; set; } = new List<SelectOptionModel>();
        List<SelectOptionModel> _campuses { get; set; } = new List<SelectOptionModel>();
        List<SelectOptionModel> _statuses { get; set; } = new List<SelectOptionModel>();
        List<SelectOptionModel> _terms { get; set; } = new List<SelectOptionModel>();
        List<SelectOptionModel> _shifts { get; set; } = new List<SelectOptionModel>();
        List<SelectOptionModel> _catalogs { get; set; } = new List<SelectOptionModel>();
        List<SelectOptionModel> _advisors { get; set; } = new List<SelectOptionModel>();
        /// <summary>
        /// A multi-select filter is stored as a composite of one equality descriptor per value;
        /// this collects their values as strings, skipping nulls. Example: children with values
        /// "A1" and "B2" give ["A1", "B2"].
        /// </summary>
        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            var asList = new List<string>();

            //Multiselect filter comes back as a composite filter, we want to get the values of each filter in the composite filter.
            foreach (FilterDescriptor f in context.FilterDescriptor.FilterDescriptors.ToList())
            {
                if (f.Value != null)
                {
                    asList.Add(f.Value.ToString());
                }
            }
            return asList;
        }

        /// <summary>
        /// Replaces every child descriptor with one IsEqualTo descriptor per selected value, joined
        /// by Or. Example: selecting "P1" and "P2" for ProgramCode gives ProgramCode == "P1" OR
        /// ProgramCode == "P2"; an empty selection leaves the composite with no children.
        /// </summary>
        private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
        {
            var compositeFilter = context.FilterDescriptor;
            compositeFilter.LogicalOperator = FilterCompositionLogicalOperator.Or;

            //The filter member is the entity property to filter on (i.e. Person.FirstName)
            string entity = entityName;

            // The count is taken before the loop because each removal shrinks the collection;
            // removing element 0 each time empties it in order.
            int count = compositeFilter.FilterDescriptors.Count();
            for (int i = 0; i < count; i++)
            {
                compositeFilter.FilterDescriptors.Remove(compositeFilter.FilterDescriptors.ElementAt(0));
            }

            foreach (string value in listValues)
            {
                compositeFilter.FilterDescriptors.Add(
                new FilterDescriptor
                    {
                        Member = entity,
                        Operator = FilterOperator.IsEqualTo,
                        Value = value,
                        MemberType = typeof(string)
                    }
                );
            }
        }

        /// <summary>
        /// Non-null while a read is in flight; shared by ReadDataItems, the toolbar and the cancel
        /// button.
        /// </summary>
        CancellationTokenSource cts;

        async Task ReadDataItems(GridReadEventArgs args)
        {
            // A new read cancels any older one still waiting, so a slow older response cannot
            // overwrite newer results.
            if (cts != null)
            {
                cts.Cancel();
            }

            cts = new CancellationTokenSource();
            HttpResponseMessage result;
            try
            {
                result = await _httpClientFactory.CreateClient("StudentAccountsAPI").PostAsJsonAsync("ReportingTools/Funding/Query", args.Request, cts.Token);
            }
            catch (OperationCanceledException)
            {
                // Returns without touching cts: when a newer read cancelled this one, cts already
                // belongs to that newer read, and the cancel button sets it to null itself.
                return;
            }

            // Only a 200 response fills the grid; any other status leaves args.Data unset and
            // still clears cts below.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var apiResponse = await result.Content.ReadFromJsonAsync<DataEnvelope<FundingQueryModel>>();

                // A grouped request comes back as GroupedData that needs the helper to rebuild
                // group objects; otherwise the current page is a flat list.
                if (args.Request.Groups.Count > 0)
                {
                    var data = GroupDataHelpers.DeserializeGroups<FundingQueryModel>(apiResponse.GroupedData);
                    args.Data = data.Cast<object>().ToList();
                }
                else
                {
                    args.Data = apiResponse.CurrentPageData.Cast<object>().ToList();
                }

                // The grid uses Total for its pager; the copy feeds the row count in the header
                // tools.
                args.Total = apiResponse.TotalItemCount;
                gridTotalRows = args.Total;
            }
            // Clearing cts brings back the search, export and refresh toolbar.
            cts = null;
        }

        private void RefreshGrid()
        {
            // Needs the grid to have rendered once, since _resultsGridRef is only set by the
            // reference capture.
            _resultsGridRef.Rebind();
        }

        private void HandleCancelSearchClick()
        {
            // Cancelling makes the pending post in ReadDataItems throw OperationCanceledException,
            // so that read returns without data.
            cts.Cancel();
            cts = null;
        }

        private async Task RefreshLists()
        {
            using (var client = _httpClientFactory.CreateClient("AcademicsAPI"))
            {
                // All requests are started before any await, so they run at the same time: four
                // typed GETs from the AcademicsAPI client and three service calls, each passed
                // false.
                Task<SelectOptionModel[]> campusesTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Campuses?activeOnly=false");
                Task<SelectOptionModel[]> statusesTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Statuses?activeOnly=false");
                Task<SelectOptionModel[]> programsTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Programs?activeOnly=false");
                Task<SelectOptionModel[]> termsTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Terms?activeOnly=false");
                Task<List<ShiftModel>> shiftsTask = _shiftService.GetListAsync(false);
                Task<List<CatalogModel>> catalogsTask = _catalogService.GetListAsync(false);
                Task<List<AdvisorListModel>> advisorsTask = _advisorService.GetListAsync(false);


                // The continuation runs once every task has finished and reads each task's Result;
                // every list is ordered by Name.
                await Task.WhenAll(programsTask, campusesTask, statusesTask, termsTask, shiftsTask, catalogsTask, advisorsTask).ContinueWith(_antecedent =>
                {
                    _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
                    _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
                    _programs = programsTask.Result.OrderBy(o => o.Name).ToList();
                    _terms = termsTask.Result.OrderBy(o => o.Name).ToList();
                    // Shift and advisor models are mapped to SelectOptionModel with the same Id,
                    // Name and Code, so the filter menus can treat them like the other lists.
                    _shifts = shiftsTask.Result.OrderBy(o => o.Name).Select(s => new WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
                    _advisors = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
                });
            }
        }

        async Task HandleGridStateInit(GridStateEventArgs<FundingQueryModel> args)
        {
            // Hands the grid's state-init arguments to the settings component's OpenDefaultView.
            await _resultsGridSettings.OpenDefaultView(args);
        }

        async Task HandleDetailItemEditClick(FundingQueryModel item)
        {
            // The student id goes into the path, e.g. StudentId 42 gives /students/42/summary,
            // which the "_blank" target opens in a new tab.
            string path = $"/students/{item.StudentId}/summary";
            await JsRuntime.InvokeVoidAsync("open", path, "_blank");
        }
    }
}
