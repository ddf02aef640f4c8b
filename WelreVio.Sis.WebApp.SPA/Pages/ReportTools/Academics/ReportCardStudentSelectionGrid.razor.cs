/*
 * Backs a Blazor student grid that reads its rows from the SystemConfigurationAPI report card
 * query for one term and one IsReportCard mode. On start it loads reference lists concurrently and
 * keeps them sorted by name in fields. A change to TermId or IsReportCard rebinds the grid, and
 * each read event posts the grid's DataSourceRequest and fills in rows or groups plus the total.
 * While charts are shown, every read is followed by a summary query built from the last request
 * sent, and the groups it returns become a chart with donut drill-downs. Grid reads and chart
 * loads share one CancellationTokenSource, so starting either one cancels whichever request is
 * still pending.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Grid.State;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;


namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics
{
    public partial class ReportCardStudentSelectionGrid
    {
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [CascadingParameter] private bool isReadonly { get; set; }

        #region Parameters

        [Parameter] public bool HasAddNewProspect { get; set; } = false;
        [Parameter] public bool FetchSelectedItems { get; set; }
        [Parameter] public int TermId { get; set; } = 0;
        /// <summary>
        /// Last TermId seen by OnParametersSet. Comparing against it lets a parent re-render with
        /// unchanged values without rebinding the grid.
        /// </summary>
        public int _termId { get; set; } = 0;

        [Parameter] public EventCallback<IEnumerable<SimpleStudentGridModel>> GridSelectedItemsChanged { get; set; }

        #endregion

        /// <summary>
        /// Request from the most recent grid read whose POST completed without being cancelled.
        /// ReloadChartData sends it unchanged so the chart summarises the same filters, sorts and
        /// groups as the grid.
        /// </summary>
        private DataSourceRequest _lastSearchRequest { get; set; }

        private TelerikGrid<SimpleStudentGridModel> _resultsGridRef { get; set; }
        [Parameter]
        public string SaveViewId { get; set; } = string.Empty;
        private int gridTotalRows { get; set; }
        [Parameter]
        public string Area { get; set; } = string.Empty;
        [Parameter]
        public string Origin { get; set; } = string.Empty;
        [Parameter]
        public IEnumerable<SimpleStudentGridModel> gridSelectedItems { get; set; } = new List<SimpleStudentGridModel>();

        private GridSettingsComponent<SimpleStudentGridModel> _resultsGridSettings { get; set; }

        /// <summary>
        /// The getter builds a new list on every access.
        /// </summary>
        private List<int?> _gridPageSizes { get { return new List<int?>() { 15, 30, 50, 100, null }; } }

        #region Advisors

        string[] searchFields = new string[] { "StudentIdentifier" };
        private List<ReferenceItemModel> _campuses { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _programs { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _statuses { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _terms { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _sapstatuses { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _academicStandingStatuses { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _catalogs { get; set; } = new List<ReferenceItemModel>();
        private List<SelectOptionModel> _nationalities { get; set; } = new List<SelectOptionModel>();
        private List<SelectOptionModel> _sexes { get; set; } = new List<SelectOptionModel>();
        private List<SelectOptionModel> _citizenships { get; set; } = new List<SelectOptionModel>();
        private List<ReferenceItemModel> _countries { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _degrees { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _gradeLevels { get; set; } = new List<ReferenceItemModel>();
        private List<SelectOptionModel> _shifts { get; set; } = new List<SelectOptionModel>();
        private List<SelectOptionModel> _advisors { get; set; } = new List<SelectOptionModel>();

        #endregion

        [Parameter] public int IsReportCard { get; set; } = 1;
        /// <summary>
        /// Last IsReportCard seen by OnParametersSet. It is paired with _termId so that a change to
        /// either value causes a rebind.
        /// </summary>
        public int _isReportCard { get; set; } = 1;
        private int pageSize { get; set; } = 15;

        #region Charts

        private WelreVio.Web.Shared.Common.ChartDisplay _studentChart { get; set; }
        private string _chartTitle { get; set; }
        private List<WelreVio.Web.Shared.Common.ChartDisplay.ChartModelData> _chartData { get; set; } = new List<WelreVio.Web.Shared.Common.ChartDisplay.ChartModelData>();

        private bool ViewCharts { get; set; } = false;

        #endregion

        /// <summary>
        /// Shared by ReadDataItems and ReloadChartData. Whichever one starts next cancels the token
        /// held here, so a grid read can abort a pending chart load and the reverse.
        /// </summary>
        CancellationTokenSource cts;

        protected override async Task OnInitializedAsync()
        {
            await InitializeLists();
        }

        protected override void OnParametersSet()
        {
            // Both snapshots start at 0 and 1, matching the parameter defaults. A parent that
            // passes TermId 5 therefore differs from 0 and triggers one rebind. If this runs
            // before the first render, _resultsGridRef is still null and RefreshGrid does nothing.
            if (TermId != _termId || IsReportCard != _isReportCard)
            {
                _termId = TermId;
                _isReportCard = IsReportCard;
                RefreshGrid();
            }
        }

        private void HandleCloseChartButtonClick()
        {
            ViewCharts = false;
        }

        private async void HandleViewChartClick()
        {
            ViewCharts = !ViewCharts;
            // The data is reloaded only when the toggle has just turned the chart on. Turning it
            // off only hides it.
            if (ViewCharts) await ReloadChartData();
            StateHasChanged();
        }

        private async Task ReloadChartData()
        {
            // Cancelling here also aborts a grid read still in flight, because the two share this
            // field.
            if (cts != null)
            {
                cts.Cancel();
            }

            cts = new CancellationTokenSource();
            var token = cts.Token;

            var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            // summaryDataOnly asks for grouped counts rather than rows, sent with the last grid
            // request to the grid's own term and report card route.
            System.Net.Http.HttpResponseMessage responseMessage;
            try
            {
                // IsReportCard 1 interpolates as ".../IsReportCard/True" and any other value as
                // "False". The same route as the grid, with summaryDataOnly, returns counts
                // grouped by Member instead of student rows.
                responseMessage = await client.PostAsJsonAsync($"BatchReport/ReportCards/Students/Query/Terms/{TermId}/IsReportCard/{IsReportCard == 1}?summaryDataOnly=true", _lastSearchRequest, token);
            }
            catch (OperationCanceledException)
            {
                // A superseded chart load ends here without touching _chartData or the title.
                return;
            }

            // On a non-success status the previous chart data and title stay as they were.
            if (responseMessage.IsSuccessStatusCode)
            {
                var resultObj = await responseMessage.Content.ReadFromJsonAsync<WelreVio.Web.Shared.Common.ChartDisplay.ChartDataWrapper>();

                var resultsList = resultObj.CurrentPageData;

                var first = "";
                _chartData = new List<WelreVio.Web.Shared.Common.ChartDisplay.ChartModelData>();
                if (resultsList.Any())
                {
                    first = resultsList.First().Member;
                    // Sorts groups by count, largest first, and breaks ties by key. For example,
                    // A:3, B:5, C:3 becomes B, A, C.
                    _chartData = SetupDrilldowns(resultsList).OrderByDescending(o => o.ItemCount).ThenBy(o => o.Key).ToList();
                }

                // The title names the Member of the first group. If there are no results, it ends
                // after "by" and the chart data is left empty.
                _chartTitle = $"Student Count by {first}";

                this.StateHasChanged();
            }

            // Runs after both success and non-success responses, so the shared field is emptied
            // once this load finishes.
            cts = null;
        }

        /// <summary>
        /// Changes the groups in place. Each group that has subgroups gets a donut series as its
        /// Details, named from its key, the localised "BY" text and the Member of its first
        /// subgroup, with its subgroups sorted by count, largest first. Groups without subgroups
        /// keep whatever Details they already had.
        /// </summary>
        private WelreVio.Web.Shared.Common.ChartDisplay.ChartModelData[] SetupDrilldowns(List<WelreVio.Web.Shared.Common.ChartDisplay.ChartModelData> data)
        {
            foreach (var item in data)
            {
                if (item.Subgroups.Any())
                {
                    item.Details = new ChartSeriesDescriptor()
                    {
                        Name = $"{item.Key} {_loc["BY"]} {item.Subgroups.First().Member}",
                        Data = item.Subgroups.OrderByDescending(o => o.ItemCount).ToArray(),
                        Type = Telerik.Blazor.ChartSeriesType.Donut,
                        Field = "ItemCount",
                        CategoryField = "Key",
                        ExplodeField = "Explode"
                    };
                }
            }
            return data.ToArray();
        }

        private void HandleAddNewProspectClick()
        {
            _navigationManager.NavigateTo($"/students/new", false, false);
        }

        private void HandleRefreshClick()
        {
            RefreshGrid();
        }

        /// <summary>
        /// Starts every request before awaiting any of them, so they all run at once. The fields
        /// are assigned only after Task.WhenAll has finished, which means .Result inside the
        /// continuation never blocks.
        /// </summary>
        public async Task InitializeLists()
        {
            // The AcademicsAPI client is disposed only after the continuation has been awaited, so
            // the requests that use it have already completed.
            using (var client = _httpClientFactory.CreateClient("AcademicsAPI"))
            {
                var campusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Campuses?activeOnly=false");
                var statusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Statuses?activeOnly=false");
                var programsTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Programs?activeOnly=false");
                var sapstatusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/SapStatuses?activeOnly=false");
                var academicStandingStatusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/AcademicStandingStatuses?activeOnly=false");

                var termsTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Terms?activeOnly=false");
                // The visa statuses request is awaited with the rest, but its result is not
                // assigned to any field.
                var visaTask = _httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/VisaStatuses?activeOnly=false");
                var sexClient = _httpClientFactory.CreateClient("AdmissionsAPI");
                var sexListTask = sexClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Sexes?activeOnly=false");
                var citizenshipListTask = sexClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Citizenships?activeOnly=false");
                var nationalityListTask = sexClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Nationalities?activeOnly=false");

                var catalogTask = _catalogService.GetListAsync();

                var degreesTask = _degreeService.GetListAsync();
                var gradeLevelsTask = _gradeLevelService.GetListAsync();
                var countriesTask = _countriesService.GetCountriesListAsync();
                var shiftsTask = _shiftService.GetListAsync();
                var advisorsTask = _advisorService.GetListAsync();

                // WhenAll does not throw into ContinueWith. If one request fails, reading its
                // Result inside the continuation throws. Lists assigned before that line keep
                // their new values, later ones stay at their previous values, and the awaited
                // continuation then rethrows.
                await Task.WhenAll(
                    campusesTask,
                    statusesTask,
                    programsTask,
                    sapstatusesTask,

                    termsTask,
                    visaTask,
                    catalogTask,
                    sexListTask,
                    citizenshipListTask,
                    nationalityListTask,
                    academicStandingStatusesTask,

                    catalogTask,
                    countriesTask,
                    degreesTask,
                    gradeLevelsTask,
                    shiftsTask,
                    advisorsTask
                    )
                  .ContinueWith(antecedent =>
                  {
                      _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
                      _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
                      _programs = programsTask.Result.OrderBy(o => o.Name).ToList();
                      _sapstatuses = sapstatusesTask.Result.OrderBy(o => o.Name).ToList();

                      _terms = termsTask.Result.OrderBy(o => o.Name).ToList();
                      // Catalogs, countries, degrees and grade levels are copied into
                      // ReferenceItemModel objects, and shifts and advisors into SelectOptionModel
                      // objects. Only Id, Name and Code are carried over, so every list has a
                      // shape the page can bind the same way.
                      _catalogs = catalogTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
                      _sexes = sexListTask.Result.OrderBy(o => o.Name).ToList();
                      _citizenships = citizenshipListTask.Result.OrderBy(o => o.Name).ToList();
                      _nationalities = nationalityListTask.Result.OrderBy(o => o.Name).ToList();
                      _countries = countriesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
                      _degrees = degreesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
                      _gradeLevels = gradeLevelsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
                      _shifts = shiftsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
                      _advisors = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
                      _academicStandingStatuses = academicStandingStatusesTask.Result.OrderBy(o => o.Name).ToList();

                  }
                );
            }
        }

        /// <summary>
        /// Reads the column's current filter values back as strings so a multi-select filter menu
        /// can show what is already chosen. Descriptors with a null value are skipped.
        /// </summary>
        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            var list = new List<string>();

            var filters = context.FilterDescriptor.FilterDescriptors.ToList();
            foreach (FilterDescriptor filter in filters)
            {
                if (filter.Value is not null)
                {
                    list.Add(filter.Value.ToString());
                }
            }
            return list;
        }

        /// <summary>
        /// Replaces the column filter with one IsEqualTo descriptor per chosen value, all joined by
        /// Or. For example, ["A","B"] becomes entityName == "A" OR entityName == "B". An empty list
        /// leaves the composite with no descriptors.
        /// </summary>
        private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
        {
            // Remove any existed filters
            var mainFilter = context.FilterDescriptor;
            mainFilter.LogicalOperator = FilterCompositionLogicalOperator.Or;

            var columnMember = entityName;
            // The count is taken before the loop, and element 0 is removed each time, so the loop
            // always removes the current first entry and the composite ends up empty.
            var filtersCount = mainFilter.FilterDescriptors.Count();

            for (int i = 0; i < filtersCount; i++)
            {
                mainFilter.FilterDescriptors.Remove(mainFilter.FilterDescriptors.ElementAt(0));
            }

            // Then new filters will be created from the selected values
            foreach (var value in listValues)
            {
                mainFilter.FilterDescriptors.Add(new FilterDescriptor { Member = columnMember, Operator = FilterOperator.IsEqualTo, Value = value, MemberType = typeof(string) });
            }
        }

        private void RefreshGrid()
        {
            // Rebind makes the grid raise its read event again, which runs ReadDataItems with the
            // grid's current request.
            _resultsGridRef?.Rebind();
        }

        /// <summary>
        /// Handler for the grid's read event. It cancels any pending request, widens the search box
        /// filter, posts the request, and fills args with either grouped data or the current page.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            if (cts != null)
            {
                cts.Cancel();
            }

            cts = new CancellationTokenSource();
            var token = cts.Token;

            // This has to run before the POST because it adds descriptors to args.Request.Filters,
            // and those descriptors are sent to the server.
            SetupSearchFields(args);

            var isReportCard = IsReportCard == 1;

            var sysClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            System.Net.Http.HttpResponseMessage response;
            try
            {
                response = await sysClient.PostAsJsonAsync($"BatchReport/ReportCards/Students/Query/Terms/{TermId}/IsReportCard/{isReportCard}", args.Request, token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled read returns before _lastSearchRequest is updated, so the chart
                // keeps using the request of the last read that completed.
                return;
            }
            _lastSearchRequest = args.Request;

            // Any status other than 200 leaves args.Data and args.Total unset and gridTotalRows
            // unchanged.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var result = await response.Content.ReadFromJsonAsync<DataEnvelope<SimpleStudentGridModel>>();

                // When the request groups rows, the server returns GroupedData. DeserializeGroups
                // turns it into group objects the grid can render. Otherwise the flat page is
                // used.
                if (args.Request.Groups.Count > 0)
                {
                    var lookup = result.GroupedData.DeserializeGroups<SimpleStudentGridModel>();

                    // Assign the result of the object
                    args.Data = lookup.Cast<object>().ToList();
                }
                else
                {
                    args.Data = result.CurrentPageData.Cast<object>().ToList();
                }

                args.Total = result.TotalItemCount;
                gridTotalRows = args.Total;
            }

            // The field is cleared only if it still holds this read's source. A newer read or
            // chart load that replaced it keeps its own source.
            if (cts?.Token == token) cts = null;

            // Runs after the grid data is in place, so the chart is built from the request just
            // stored in _lastSearchRequest.
            if (ViewCharts)
            {
                await ReloadChartData();
            }
        }

        /// <summary>
        /// Widens the search box match. It looks for the top-level composite filter whose first
        /// descriptor's value equals the search text and adds Contains filters on Name and
        /// FirstName to that composite. Only the first matching composite is changed.
        /// </summary>
        private void SetupSearchFields(GridReadEventArgs args)
        {
            if (args.Request.Filters.Any())
            {
                var searchValue = _resultsGridRef.GetState().SearchFilter as CompositeFilterDescriptor;
                // The search box state is read from the grid itself. If there is no search filter,
                // or its first entry is not a simple FilterDescriptor, the request is left
                // unchanged.
                if (searchValue?.FilterDescriptors[0] is FilterDescriptor fd)
                {
                    var searchText = fd.Value.ToString();

                    if (!string.IsNullOrEmpty(searchText))
                    {
                        // The loop expects every top-level filter to be a
                        // CompositeFilterDescriptor whose first entry is a FilterDescriptor,
                        // because both are cast directly.
                        foreach (CompositeFilterDescriptor descriptor in args.Request.Filters)
                        {
                            var ff = (FilterDescriptor)descriptor.FilterDescriptors[0];
                            var filterVal = ff.Value?.ToString();

                            if (searchText == filterVal)
                            {
                                descriptor.FilterDescriptors.Add(new FilterDescriptor()
                                {
                                    Member = nameof(SimpleStudentGridModel.Name),
                                    MemberType = typeof(string),
                                    Value = searchText,
                                    Operator = FilterOperator.Contains
                                });
                                descriptor.FilterDescriptors.Add(new FilterDescriptor()
                                {
                                    Member = nameof(SimpleStudentGridModel.FirstName),
                                    MemberType = typeof(string),
                                    Value = searchText,
                                    Operator = FilterOperator.Contains
                                });
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calls the browser's window.open with "_blank", so the student summary opens in a new tab
        /// or window and the grid stays as it is.
        /// </summary>
        private async Task HandleDetailItemEditClick(SimpleStudentGridModel item)
        {
            string url = $"/students/{item.StudentId}/summary";
            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        private void OnResultsGridStateChangedHandler(GridStateEventArgs<SimpleStudentGridModel> args)
        {
            // A filter change resets the local selection, but the parent is not notified through
            // GridSelectedItemsChanged.
            if (args.PropertyName == "FilterDescriptors")
            {
                gridSelectedItems = new List<SimpleStudentGridModel>();
            }
        }
        private void HandleCancelSearchClick()
        {
            cts.Cancel();
            cts = null;
        }

        /// <summary>
        /// Always stores the new selection locally. The parent's callback is raised only when
        /// FetchSelectedItems is true.
        /// </summary>
        public async Task OnSelect(IEnumerable<SimpleStudentGridModel> list)
        {
            gridSelectedItems = list;
            if (FetchSelectedItems)
            {
                await GridSelectedItemsChanged.InvokeAsync(list);
            }
        }
    }
}
