/*
 * Shows student hold records in a paged, filterable grid whose rows come from a server query, and
 * can also show a chart of group counts for the same query. The grid's OnRead callback posts the
 * grid's DataSourceRequest to the academics API and remembers that request. While charts are
 * shown, the request is sent again with a summary flag to rebuild the chart series. Grid reads and
 * chart reloads share one CancellationTokenSource: each new request cancels the one in flight, and
 * while the source is non-null the toolbar shows a loading view with a cancel button. Reference
 * lists for the lookup filter menus start empty and are fetched in parallel during initialization.
 * Columns, toolbar and filter menus are built in code with RenderTreeBuilder, both in one large
 * BuildHoldGrid method and in smaller helpers that reuse its sequence numbers.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared;
using System.Net;
using Telerik.DataSource.Extensions;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Services.Lms;
using static WelreVio.Web.Shared.Common.ChartDisplay;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Authorization;
using WelreVio.Sis.WebApp.Shared.Common;
using WelreVio.Sis.WebApp.Shared.Models.Admin;
using WelreVio.Sis.WebApp.Shared.Services.Admin.User;
using WelreVio.Sis.WebApp.Shared.Utils;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Models.Common;
using WelreVio.Sis.WebApp.Shared.Extensions.Common;
using WelreVio.Sis.WebApp.Shared.Models.Academics.StudentClassification;
using WelreVio.Sis.WebApp.Shared.Models.Academics.StudentCohort;
using WelreVio.Sis.WebApp.Shared.Models.Setup.Academics.Grades;
using WelreVio.Sis.WebApp.Shared.Models.Setup.Academics.AcademicStandingStatus;
using WelreVio.Sis.WebApp.Shared.Models.Academics.APIntegrations.SAP;
using WelreVio.Sis.WebApp.Shared.Enums.Admin;
using WelreVio.Sis.WebApp.Shared.Services.Setup.Academics.Grades;
using WelreVio.Sis.WebApp.Shared.Services.Setup.Academics.AcademicStandingStatus;
using WelreVio.Sis.WebApp.Shared.Services.Academics.StudentCohort;
using WelreVio.Sis.WebApp.Shared.Services.Academics.StudentClassification;
using WelreVio.Sis.WebApp.Shared.Models.Academics.EnrollmentHold;
using WelreVio.Sis.WebApp.Shared.Services.Academics.APIntegrations;
using WelreVio.Sis.WebApp.Shared.Models.Academics.APIntegrations;
using WelreVio.Sis.WebApp.Shared.Services.Admin.Campuses;
using WelreVio.Sis.WebApp.Shared.Services.Admin.Programs;
using WelreVio.Sis.WebApp.Shared.Services.Academics.AcademicTerms;
using WelreVio.Sis.WebApp.Shared.Services.Common;
using WelreVio.Sis.WebApp.Shared.Services.Admin.UserRolePermissions;
using WelreVio.Sis.WebApp.Shared.Models.Extensions;
using WelreVio.Sis.Academics.Components.Holds;
using WelreVio.Sis.WebApp.Shared.Components.Administration;
using WelreVio.Sis.WebApp.Shared.Components.StudentProfile;
using WelreVio.Sis.WebApp.Shared.Dtos;
using WelreVio.Sis.WebApp.Shared.Models.Academics.Settings;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.Immunizations;
using WelreVio.Sis.WebApp.Shared.Requests.Graduation;
using Telerik.Blazor.Components.Grid.Command;

namespace WelreVio.Sis.Academics.Components.Holds
{
    [Route("/main/studentholdslist")]
    public partial class HoldList : ComponentBase
    {
        /// <summary>
        /// Tracks the one server request in flight, from either ReadDataItems or ReloadChartData;
        /// null means nothing is pending. Each new request cancels the previous token before
        /// replacing it. A request that ends by cancellation returns without touching this field,
        /// because the request that cancelled it now owns it. The toolbar reads this field on every
        /// render to choose between the loading view and the normal buttons.
        /// </summary>
        CancellationTokenSource cts;

        #region Parameters
        /// <summary>
        /// Supplied by an ancestor's CascadingValue of type NotificationComponent, matched by type
        /// because no name is given.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        #endregion

        #region Cascading Parameters
        /// <summary>
        /// Cascaded by type from an ancestor and false when none supplies it. When true, the
        /// toolbar hides the add button and disables the Excel export button instead of hiding it.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; } = false;
        #endregion

        #region Settable Properties
        /// <summary>
        /// Second condition for the toolbar's add button, checked together with isReadonly. Setting
        /// it to false hides the button even when the component is editable.
        /// </summary>
        [Parameter] public bool HasAddNewProspect { get; set; } = true;
        [Parameter] public bool FetchSelectedItems { get; set; } = true;
        #endregion

        #region Properties
        /// <summary>
        /// The DataSourceRequest of the last grid read that got a response, stored whatever the
        /// response status was. ReloadChartData posts it again so the chart covers the same filters
        /// and groups as the grid. It stays null until the first such read.
        /// </summary>
        DataSourceRequest _lastSearchRequest { get; set; } = null;
        /// <summary>
        /// Filled by the component reference capture at the end of BuildHoldGrid, so it is null
        /// until the grid has rendered once. RefreshGrid and SetupSearchFields call into it and
        /// depend on that first render.
        /// </summary>
        TelerikGrid<HoldGridModel> _resultsGridRef { get; set; }
        /// <summary>
        /// Total item count copied from args.Total on the last response with status 200. A failed
        /// or cancelled read leaves the previous count in place.
        /// </summary>
        int gridTotalRows { get; set; }
        GridSettingsComponent<HoldGridModel> _resultsGridSettings { get; set; }
        /// <summary>
        /// Builds a new list on every access. The pager offers 15, 30, 50 and 100 rows, and
        /// Telerik's pager shows the null entry as its all-rows choice. The first entry matches the
        /// pageSize default of 15.
        /// </summary>
        List<int?> _gridPageSizes => new List<int?>() { 15, 30, 50, 100, null };
        /// <summary>
        /// The filter model of the lookup column whose filter menu was built last (set by ComboBoxFilter).
        /// </summary>
        StringFilter FilterOperatorValueEqual { get; set; }
        #endregion


        #region Page Initilization

        /// <summary>
        /// Awaits the reference-list fetch. Blazor renders once when this method first yields and
        /// again when it completes. The first render of the grid and its filter menus therefore
        /// uses the empty lists the fields start with.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await InitializeLists();
        }

        #endregion

        #region Chart Stuff

        private WelreVio.Web.Shared.Common.ChartDisplay _studentChart { get; set; }

        /// <summary>
        /// Set by ReloadChartData from the grouping member of the first returned group. It keeps
        /// its last value while the chart is hidden.
        /// </summary>
        private string _chartTitle { get; set; } = "";

        /// <summary>
        /// Controls whether chart data is fetched. ReadDataItems reloads the chart after each grid
        /// read that got a response, but only while this is true.
        /// </summary>
        private bool ViewCharts { get; set; } = false;

        /// <summary>
        /// Hides the chart without clearing _chartData or _chartTitle. The next time charts are
        /// shown, HandleViewChartClick fetches fresh data before the chart renders.
        /// </summary>
        private void HandleCloseChartButtonClick()
        {
            ViewCharts = false;
        }

        /// <summary>
        /// Toggles the chart. When it turns on, the summary is fetched before StateHasChanged, so
        /// the first chart render already has data. When it turns off, the method only re-renders
        /// and leaves the chart data in place.
        /// </summary>
        private async void HandleViewChartClick()
        {
            ViewCharts = !ViewCharts;
            if (ViewCharts)
            {
                await ReloadChartData();
            }
            // Called here because ReloadChartData can return early, on cancellation or a
            // non-success status, without requesting a render. Without this call the new toggle
            // state might not show.
            StateHasChanged();
        }

        /// <summary>
        /// Fetches the chart summary for the grid's current query by posting _lastSearchRequest to
        /// Holds/Query with summaryDataOnly=true. The response is read as a ChartDataWrapper whose
        /// CurrentPageData holds one entry per top-level group, and each entry may carry subgroups.
        /// This method takes over the shared token, so a chart reload cancels any grid read still
        /// in flight, and the next grid read cancels an unfinished chart reload.
        /// </summary>
        private async Task ReloadChartData()
        {
            // Cancels whatever request owns the shared token, a grid read or an earlier chart
            // reload, before this call takes ownership.
            if (cts != null)
            {
                cts.Cancel();
            }
            // A fresh source is created for each request because a cancelled source cannot be used
            // again.
            cts = new CancellationTokenSource();
            HttpResponseMessage response;
            try
            {
                // Only the send observes the token. If _lastSearchRequest is null, which is the
                // case before any grid read has got a response, null is still serialized and
                // posted as the body.
                response = await _httpClientFactory.CreateClient("AcademicsAPI").PostAsJsonAsync($"Holds/Query?summaryDataOnly=true", _lastSearchRequest, cts.Token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled call returns without clearing cts. The newer request has already put
                // its own source there, or HandleCancelSearchClick has already set it to null.
                return;
            }

            // On a non-success status the chart keeps its previous data and title, and the method
            // falls through to release the token.
            if (response.IsSuccessStatusCode)
            {
                // The body is read without the token, so a cancel that arrives after the response
                // headers does not stop this read.
                var chartData = await response.Content.ReadFromJsonAsync<WelreVio.Web.Shared.Common.ChartDisplay.ChartDataWrapper>();

                // Each entry is one top-level group. Its Member names the field that was grouped
                // on, and the first entry's Member supplies the chart title.
                List<ChartDisplay.ChartModelData> data = chartData.CurrentPageData;
                string member = "";
                // With no groups, the chart data is cleared, and the title below ends with an
                // empty member name.
                if (data.Any())
                {
                    member = data.First().Member;
                    // Groups are ordered by count, largest first, with ties broken by Key. For
                    // example, counts A=9, B=5 and C=9 come out in the order A, C, B.
                    _chartData = SetupDrilldowns(data)
                        .OrderByDescending(o => o.ItemCount).ThenBy(o => o.Key).ToList();
                }
                else
                {
                    _chartData = new List<ChartDisplay.ChartModelData>();
                }

                // For example, if the first group's Member is CampusName, the title becomes
                // "Student Count by CampusName".
                _chartTitle = $"Student Count by {member}";

                // Requests a render so the new series and title appear. The non-success path skips
                // this because nothing changed.
                StateHasChanged();
            }
            // Releases the shared token after both success and non-success responses, so the
            // toolbar returns from its loading view on the next render.
            cts = null;
        }

        /// <summary>
        /// Attaches a donut drill-down series to every group that has subgroups and leaves the
        /// other groups unchanged. Items are mutated in place and returned as an array. The series
        /// plots each subgroup's ItemCount by Key, largest first, and takes the exploded slice from
        /// each subgroup's Explode value. The series name joins the group key, the localized BY
        /// text and the first subgroup's Member. For example, Key "Main" with subgroup member
        /// ProgramName gives "Main", the BY text, then "ProgramName".
        /// </summary>
        private ChartDisplay.ChartModelData[] SetupDrilldowns(List<ChartDisplay.ChartModelData> data)
        {
            foreach (var item in data)
            {
                // Subgroups must not be null, because Any() is called on it. An empty subgroup
                // list leaves Details unset, so that group stays a plain slice with no drill-down.
                if (item.Subgroups.Any())
                {
                    item.Details = new ChartSeriesDescriptor()
                    {
                        Name = $"{item.Key} {_loc["BY"]} {item.Subgroups.First().Member}",
                        Data = item.Subgroups.OrderByDescending(o => o.ItemCount).ToArray(),
                        Type = ChartSeriesType.Donut,
                        Field = "ItemCount",
                        CategoryField = "Key",
                        ExplodeField = "Explode"
                    };
                }
            }
            return data.ToArray();
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Opens the new-student page through client-side routing. forceLoad false keeps the
        /// running app instead of reloading the whole page in the browser.
        /// </summary>
        void HandleAddNewProspectClick()
        {
            _navigationManager.NavigateTo($"/students/new", false);
        }

        /// <summary>
        /// Makes the grid run OnRead again with its current page, sort, filter and group state.
        /// </summary>
        void HandleRefreshClick()
        {
            RefreshGrid();
        }
        #endregion

        /// <summary>
        /// Starts every reference-list request at once and assigns all the results after every
        /// request finishes. Academic reference types come from the AcademicsAPI client; sexes,
        /// citizenships and nationalities come from AdmissionsAPI; one list comes from
        /// SystemConfigurationAPI; catalogs, countries, degrees, grade levels, shifts and advisors
        /// come from injected services. Every assigned list is sorted by Name. Service results are
        /// copied into ReferenceItemModel or SelectOptionModel with only Id, Name and Code, so
        /// every filter menu gets one of those two shapes.
        /// </summary>
        public async Task InitializeLists()
        {
            using HttpClient _client = _httpClientFactory.CreateClient("AcademicsAPI");
            var campusesTask = _client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Campuses?activeOnly=false");
            var statusesTask = _client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Statuses?activeOnly=false");
            var programsTask = _client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Programs?activeOnly=false");
            var sapstatusesTask = _client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/SapStatuses?activeOnly=false");
            var academicStandingStatusesTask = _client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/AcademicStandingStatuses?activeOnly=false");
            var termsTask = _client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Terms?activeOnly=false");
            var holdReasonsTask = _client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/HoldReasons?activeOnly=false");
            var visaStatusesTask = _httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/VisaStatuses?activeOnly=false");
            // Admissions reference types are fetched through their own named client.
            var _clientAdm = _httpClientFactory.CreateClient("AdmissionsAPI");
            var sexListTask = _clientAdm.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Sexes?activeOnly=false");
            var citizenshipListTask = _clientAdm.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Citizenships?activeOnly=false");
            var nationalityListTask = _clientAdm.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Nationalities?activeOnly=false");
            var catalogTask = _catalogService.GetListAsync(false, null);
            var countriesTask = _countriesService.GetCountriesListAsync();
            var degreesTask = _degreeService.GetListAsync(false, null);
            var gradeLevelsTask = _gradeLevelService.GetListAsync(false, null);
            var shiftsTask = _shiftService.GetListAsync(false, null);
            var advisorsTask = _advisorService.GetListAsync(false, null);

            // WhenAll completes only when every task has finished. ContinueWith with default
            // options runs the assignments whether the combined task succeeded or failed, and this
            // method awaits that continuation. If any request failed, the first .Result read on a
            // faulted task throws an AggregateException inside the continuation, and the await
            // rethrows it. Lists assigned before that point keep their new values, and the rest
            // keep their old ones.
            await Task.WhenAll(
                campusesTask, statusesTask, programsTask, sapstatusesTask, termsTask,
                holdReasonsTask, visaStatusesTask, catalogTask, sexListTask,
                citizenshipListTask, nationalityListTask,
                academicStandingStatusesTask, catalogTask, countriesTask, degreesTask, gradeLevelsTask, shiftsTask, advisorsTask
            ).ContinueWith(_antecedent =>
            {
                // Sorting happens here on the client. Each field is replaced by a new list rather
                // than filled in place, which is why MultiSelectFilter reads these fields through
                // a delegate at render time.
                _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
                _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
                _programs = programsTask.Result.OrderBy(o => o.Name).ToList();
                _sapstatuses = sapstatusesTask.Result.OrderBy(o => o.Name).ToList();
                _academicStandingStatuses = academicStandingStatusesTask.Result.OrderBy(o => o.Name).ToList();
                _terms = termsTask.Result.OrderBy(o => o.Name).ToList();
                _holdReasons = holdReasonsTask.Result.OrderBy(o => o.Name).ToList();
                // Catalog items are copied to ReferenceItemModel with only Id, Name and Code, so
                // they match the shape of the lists fetched from the API. Countries, degrees and
                // grade levels below are copied the same way.
                _catalogs = catalogTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();
                _sexes = sexListTask.Result.OrderBy(o => o.Name).ToList();
                _citizenships = citizenshipListTask.Result.OrderBy(o => o.Name).ToList();
                _nationalities = nationalityListTask.Result.OrderBy(o => o.Name).ToList();
                _countries = countriesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();
                _degrees = degreesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();
                _gradeLevels = gradeLevelsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();
                // Shifts and advisors become SelectOptionModel instead, the same shape as the
                // admissions lists.
                _shifts = shiftsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();
                _advisors = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();
            });
        }

        /// <summary>
        /// Reads a column's current selections back out of its composite filter for the
        /// multi-select. It returns each child's Value as text, in order, and skips null values.
        /// The foreach casts every child to FilterDescriptor, so the composite is expected to hold
        /// only the flat equality descriptors that HandleSelectFilterValueChanged writes. For
        /// example, children with values Active, null and Graduated return [Active, Graduated]. An
        /// empty composite returns an empty list.
        /// </summary>
        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            List<string> selectedFilterValues = new();

            // ToList takes a snapshot of the children before the loop runs.
            var Filters = context.FilterDescriptor.FilterDescriptors.ToList();

            foreach (FilterDescriptor filter in Filters)
            {
                if (filter.Value != null)
                {
                    selectedFilterValues.Add(filter.Value.ToString());
                }
            }

            return selectedFilterValues;
        }

        /// <summary>
        /// Replaces a column's composite filter with one IsEqualTo descriptor per selected value,
        /// joined with Or, so a row matches if it equals any selected value. For example, selecting
        /// Active and Graduated for StatusName gives StatusName == Active OR StatusName ==
        /// Graduated. An empty selection leaves the composite with no children. The values are
        /// typed as string because the multi-select uses an item's Name or Code text as its value.
        /// </summary>
        private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
        {
            CompositeFilterDescriptor filter = context.FilterDescriptor;
            // Or is set on every change, whatever logical operator the composite held before.
            filter.LogicalOperator = FilterCompositionLogicalOperator.Or;

            string filterMember = entityName;

            // The count is taken first, and the first child is then removed that many times.
            // Removing items while enumerating the same collection would throw.
            var filterCount = filter.FilterDescriptors.Count();
            for (int i = 0; i < filterCount; i++)
            {
                filter.FilterDescriptors.Remove(filter.FilterDescriptors.ElementAt(0));
            }

            foreach (string itemValue in listValues)
            {
                filter.FilterDescriptors.Add(new FilterDescriptor
                {
                    Member = filterMember,
                    Operator = FilterOperator.IsEqualTo,
                    Value = itemValue,
                    MemberType = typeof(string)
                });
            }
        }

        /// <summary>
        /// Makes the grid fetch again through OnRead. _resultsGridRef must already be captured,
        /// which happens during the grid's first render.
        /// </summary>
        private void RefreshGrid()
        {
            _resultsGridRef.Rebind();
        }

        /// <summary>
        /// The grid's OnRead handler. It cancels any pending request, extends the search filter
        /// through SetupSearchFields, posts the grid's DataSourceRequest to Holds/Query, and fills
        /// args with grouped or flat rows plus the total count. When charts are shown, it then
        /// reloads the chart, so the chart follows the latest query.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            if (cts != null)
            {
                cts.Cancel();
            }

            // Same ownership rule as in ReloadChartData: the previous token has just been
            // cancelled, and this read gets a fresh source.
            cts = new CancellationTokenSource();
            // Must run before the request is sent, because it edits args.Request in place. Both
            // the posted body and the saved _lastSearchRequest include the added Name and
            // FirstName descriptors.
            SetupSearchFields(args);

            HttpClient _client = _httpClientFactory.CreateClient("AcademicsAPI");
            HttpResponseMessage searchApiResult;
            try
            {
                // The whole DataSourceRequest is posted, so the server does the paging, sorting,
                // filtering and grouping. Only the send observes the token.
                searchApiResult = await _client.PostAsJsonAsync("Holds/Query", args.Request, cts.Token);
            }
            catch (OperationCanceledException)
            {
                // Cancelled by a newer read, a chart reload or the cancel button. The request that
                // cancelled this one already owns cts, so the field is left alone, and args.Data
                // and args.Total stay unset.
                return;
            }
            catch (HttpRequestException)
            {
                // A network failure clears cts so the toolbar leaves its loading view. args is not
                // filled, and the chart is not reloaded.
                cts = null;
                return;
            }

            // Saved as soon as a response arrives, whatever its status, so the chart follows the
            // latest query the server received.
            _lastSearchRequest = args.Request;
            // Only an exact 200 fills the grid. Any other status leaves args unfilled but still
            // clears cts and may still reload the chart.
            if (searchApiResult.StatusCode == HttpStatusCode.OK)
            {
                // The envelope carries CurrentPageData, GroupedData and TotalItemCount. Whether
                // the grouped or the flat data is used depends on whether the request had groups.
                DataEnvelope<HoldGridModel>? data = await searchApiResult.Content.ReadFromJsonAsync<DataEnvelope<HoldGridModel>>();
                // When the request groups rows, the server returns GroupedData, which
                // GroupDataHelpers turns back into group objects the grid can show. Otherwise the
                // current page of rows is used. In both cases the grid receives a List<object>.
                if (args.Request.Groups.Count > 0)
                {
                    var groups = GroupDataHelpers.DeserializeGroups<HoldGridModel>(data.GroupedData);
                    args.Data = groups.Cast<object>().ToList();
                }
                else
                {
                    args.Data = data.CurrentPageData.Cast<object>().ToList();
                }
                // TotalItemCount counts all matches across pages, and the pager uses it to work
                // out the page links. For example, 95 matches at a page size of 15 gives 7 pages.
                args.Total = data.TotalItemCount;
                gridTotalRows = args.Total;
            }

            // Released before the chart reload, so ReloadChartData finds no pending request to
            // cancel and creates its own source.
            cts = null;

            if (ViewCharts)
            {
                // Awaited inside OnRead, so this handler's task completes only after the chart
                // reload has finished, whether it succeeded or returned early.
                await ReloadChartData();
            }
        }

        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private IAdvisorsService _advisorService { get; set; }
        [Inject] private IShiftsService _shiftService { get; set; }
        [Inject] private ICountriesService _countriesService { get; set; }
        [Inject] private IGradeLevelsService _gradeLevelService { get; set; }
        [Inject] private IDegreesService _degreeService { get; set; }
        [Inject] private ILeadSourcesService _leadSourceService { get; set; }
        [Inject] private ISponsorsService _sponsorService { get; set; }

        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private ICatalogsService _catalogService { get; set; }

        /// <summary>
        /// Localized strings keyed by upper-case resource names such as NAME or CANCEL, with Value
        /// giving the text. The default localizer returns the key itself when no resource is found.
        /// </summary>
        [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// Named clients are created from this factory at each call: AcademicsAPI for holds and
        /// most reference types, and AdmissionsAPI and SystemConfigurationAPI for the rest.
        /// </summary>
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }

        [Parameter] public string SaveViewId { get; set; } = string.Empty;
        [Parameter] public string Area { get; set; } = string.Empty;

        [Parameter] public string Origin { get; set; } = string.Empty;

        /// <summary>
        /// Rows currently selected in the grid. It is passed in as SelectedItems and replaced as a
        /// whole by OnSelect, and it becomes a new empty list whenever the grid's filters change.
        /// </summary>
        public List<HoldGridModel> gridSelectedItems { get; set; } = new List<HoldGridModel>();


        /// <summary>
        /// Lookup lists for the filter menus. Each starts empty so menus can render before
        /// InitializeLists finishes, and each is replaced by a new sorted list once the fetch
        /// completes.
        /// </summary>
        private List<ReferenceItemModel> _campuses { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _programs { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _statuses { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _terms { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _holdReasons { get; set; } = new List<ReferenceItemModel>();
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

        /// <summary>
        /// Current page size. It is passed to the grid and updated through PageSizeChanged, so
        /// later renders keep the user's choice instead of going back to 15.
        /// </summary>
        private int pageSize { get; set; } = 15;

        /// <summary>
        /// The only field the toolbar search box filters on. SetupSearchFields extends each search
        /// to Name and FirstName in the request sent to the server.
        /// </summary>
        private string[] searchFields = { "StudentIdentifier" };

        /// <summary>
        /// Top-level chart groups from the last successful chart reload, sorted by count. It is
        /// empty when the chart query returned no groups.
        /// </summary>
        private List<ChartModelData> _chartData { get; set; } = new List<ChartModelData>();
        private void SetupSearchFields(GridReadEventArgs args)
        {  //Here I set Name and FirstName fields to take the same value of search filter so the grid can be filtered by the 3 fields.
            // Nothing is added when the request carries no filters at all, for example with an
            // empty search box and no column filters.
            if (args.Request.Filters.Any())
            {
                // Reads the search filter from the grid's state rather than from args, to find the
                // text currently in the search box.
                var f = _resultsGridRef.GetState().SearchFilter as CompositeFilterDescriptor;
                // The search box only drives the grid's own search filter, which is null while the
                // box is empty; when its first descriptor holds non-empty text, that same text is
                // copied onto Name and FirstName so one entry matches all three fields.
                if (((FilterDescriptor)f?.FilterDescriptors[0])?.Value?.ToString() is string textToSearch and not null and not "")
                {
                    // The search composite is found by its text, not by reference. The first
                    // composite in the request whose first child holds the same non-empty value as
                    // the search box receives the extra descriptors. For example, searching for
                    // Lee adds Name contains Lee and FirstName contains Lee next to the
                    // StudentIdentifier descriptor, under that composite's existing logical
                    // operator.
                    foreach (var item in args.Request.Filters)
                    {
                        if (item is CompositeFilterDescriptor currentItem)
                            if (((FilterDescriptor)currentItem.FilterDescriptors[0])?.Value?.ToString() is string currentFilter and not null and not "")
                                if (textToSearch == currentFilter)
                                {
                                    currentItem.FilterDescriptors.Add(new FilterDescriptor { Member = "Name", MemberType = typeof(string), Value = textToSearch, Operator = FilterOperator.Contains });
                                    currentItem.FilterDescriptors.Add(new FilterDescriptor { Member = "FirstName", MemberType = typeof(string), Value = textToSearch, Operator = FilterOperator.Contains });
                                    // Returns after the first match, so the extra descriptors are
                                    // added to only one composite per read.
                                    return;
                                }
                    }
                }
            }
        }
        /// <summary>
        /// Clears the selection whenever the grid reports a change to its filter descriptors, since
        /// a new filter can drop selected rows from the results. Other state changes, such as
        /// paging or sorting, keep the selection.
        /// </summary>
        private void OnResultsGridStateChangedHandler(GridStateEventArgs<HoldGridModel> args)
        {
            if (args.PropertyName == nameof(args.GridState.FilterDescriptors))
            {
                // A new list is assigned instead of clearing the old one, so the instance last
                // passed to the grid as SelectedItems is not modified.
                gridSelectedItems = new List<HoldGridModel>();
            }
        }

        /// <summary>
        /// The button that calls this is rendered only in the toolbar's loading view, which appears
        /// only while cts is non-null. Cancelling makes the pending ReadDataItems or
        /// ReloadChartData return early. Setting cts to null here brings back the normal toolbar on
        /// the next render.
        /// </summary>
        private void HandleCancelSearchClick()
        {
            cts.Cancel();
            cts = null;
        }

        /// <summary>
        /// Stores the grid's new selection as a fresh list, separate from the enumerable the grid
        /// passed in. The array step enumerates it exactly once.
        /// </summary>
        public void OnSelect(IEnumerable<HoldGridModel> list)
        {
            var scheduleToChange = list.ToArray();
            gridSelectedItems = scheduleToChange.ToList();
        }

        /// <summary>
        /// Builds the whole hold grid into the render tree: a sized wrapper div, the TelerikGrid
        /// with its read, state, selection and paging callbacks, the pager and Excel export
        /// settings, the toolbar, every column, and a reference capture into _resultsGridRef.
        /// Lookup columns get a combo-box filter menu fed by one of the reference lists. Sequence
        /// numbers are fixed literals at each call site, which Blazor's diffing uses to match
        /// frames between renders; the gaps between them change nothing.
        /// </summary>
        private void BuildHoldGrid(RenderTreeBuilder builder)
        {
            // Local factory for a filter menu that shows a combo box over data and uses the shared
            // FilterOperatorValueEqual as the column's filter model. Each render of a matching
            // column's menu points that field at the menu's own model. The combo box value, the
            // ValueChanged write and the normalisation that follows therefore all act on whichever
            // menu was rendered last.
            RenderFragment<FilterMenuTemplateContext> ComboBoxFilter<TModel>(string field, List<TModel> data) => columnFilterContext => filterBuilder =>
            {
                if (columnFilterContext.Column.Field == field)
                {
                    // Every column here passes its own Field, so each menu takes over the shared
                    // field when it renders. The as cast gives null when the model is not a
                    // StringFilter, and then the callback and the normalisation below both do
                    // nothing.
                    FilterOperatorValueEqual = columnFilterContext.FilterModel as StringFilter;
                }
                filterBuilder.OpenComponent<TelerikComboBox<TModel, int?>>(0);
                filterBuilder.AddAttribute(1, "Data", data);
                filterBuilder.AddAttribute(2, "Filterable", false);
                // The stored text is parsed as an int id for the combo box; text that is not a
                // whole number, and null, show no selection. For example, "12" selects id 12, and
                // "Main" selects nothing.
                filterBuilder.AddAttribute(3, "Value", int.TryParse(FilterOperatorValueEqual?.Value, out var selectedId) ? selectedId : (int?)null);
                // Writes the chosen id back as text into the filter model that is current when the
                // user picks, or null when the selection is cleared.
                filterBuilder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<int?>(this, value =>
                {
                    if (FilterOperatorValueEqual != null)
                    {
                        FilterOperatorValueEqual.Value = value?.ToString();
                    }
                }));
                filterBuilder.CloseComponent();
                if (FilterOperatorValueEqual != null)
                {
                    // The value is normalised to an id as the combo box reads it. For example, "12"
                    // stays "12", and a null (cleared) value stays null, so it sets no filter.
                    var idValue = int.TryParse(FilterOperatorValueEqual.Value, out var id) ? id : (int?)null;
                    // The operator is forced to Equal on every render of the menu, whatever it
                    // held before. A value that is not a whole number, such as abc, becomes null.
                    FilterOperatorValueEqual.Operator = StringFilterOperator.Equal;
                    FilterOperatorValueEqual.Value = idValue?.ToString();
                }
            };

            // The wrapper's size subtracts fixed rem amounts from the viewport. The grid is set to
            // 100% height and width inside it, so it fills the remaining space.
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "style", "width: calc(100vw - 20rem); height: calc(100vh - 10rem);");
            builder.OpenComponent<TelerikGrid<HoldGridModel>>(23);
            // Every data operation goes through ReadDataItems; the grid only shows the rows that
            // handler last gave it.
            builder.AddAttribute(24, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
            // Forwards state changes to OnResultsGridStateChangedHandler, which reacts only to
            // filter changes.
            builder.AddAttribute(25, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<HoldGridModel>>(this, (GridStateEventArgs<HoldGridModel> args) => OnResultsGridStateChangedHandler(args)));
            builder.AddAttribute(26, "Resizable", true);
            builder.AddAttribute(27, "Reorderable", true);
            // Multiple selection is bound through SelectedItems and SelectedItemsChanged below,
            // with gridSelectedItems as the single place the selection is stored.
            builder.AddAttribute(28, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddAttribute(29, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<HoldGridModel>>(this, (IEnumerable<HoldGridModel> list) => OnSelect(list)));
            builder.AddAttribute(30, "SelectedItems", gridSelectedItems);
            builder.AddAttribute(31, "Height", "100%");
            builder.AddAttribute(32, "Width", "100%");
            builder.AddAttribute(33, "Sortable", true);
            builder.AddAttribute(34, "ShowColumnMenu", true);
            // In FilterMenu mode, a column's FilterMenuTemplate, where one is set, replaces that
            // column's default filter menu.
            builder.AddAttribute(35, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(36, "Navigable", true);
            builder.AddAttribute(37, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddAttribute(38, "Pageable", true);
            // PageSize is passed one way, and PageSizeChanged writes the new value back to
            // pageSize, so the choice survives re-renders.
            builder.AddAttribute(39, "PageSize", pageSize);
            builder.AddAttribute(40, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => pageSize = value));
            builder.AddAttribute(41, "GridSettings", (RenderFragment)(settingsBuilder =>
            {
                // The pager gets a typed page-number input and takes its page sizes from
                // _gridPageSizes.
                settingsBuilder.OpenComponent<GridPagerSettings>(42);
                settingsBuilder.AddAttribute(43, "InputType", PagerInputType.Input);
                settingsBuilder.AddAttribute(44, "PageSizes", _gridPageSizes);
                settingsBuilder.CloseComponent();
            }));
            builder.AddAttribute(45, "GridExport", (RenderFragment)(exportBuilder =>
            {
                // The export covers all pages rather than only the page on screen, and the file
                // name is fixed.
                exportBuilder.OpenComponent<GridExcelExport>(46);
                exportBuilder.AddAttribute(47, "FileName", "studentfirst-studentsearch-export");
                exportBuilder.AddAttribute(48, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            // The toolbar is rebuilt on every grid render and reads cts, isReadonly and
            // HasAddNewProspect as they are at that moment.
            builder.AddAttribute(49, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
            {
                // While a request is pending, the toolbar shows only the localized loading text, a
                // loader and a cancel button, and returns before adding the other buttons. The
                // add, search, export and refresh controls come back once cts is null again.
                if (cts != null)
                {
                    toolbarBuilder.OpenElement(50, "span");
                    toolbarBuilder.AddContent(51, _loc["LOADING"].Value);
                    // A space and a non-breaking space separate the loading text from the loader.
                    toolbarBuilder.AddContent(52, " \u00A0");
                    toolbarBuilder.CloseElement();
                    toolbarBuilder.AddMarkupContent(53, "\n                            ");
                    toolbarBuilder.OpenComponent<TelerikLoader>(54);
                    toolbarBuilder.CloseComponent();
                    toolbarBuilder.AddMarkupContent(55, "\n                            ");
                    toolbarBuilder.OpenComponent<TelerikButton>(56);
                    toolbarBuilder.AddAttribute(57, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                    toolbarBuilder.AddAttribute(58, "ChildContent", (RenderFragment)(cancelBuilder =>
                    {
                        cancelBuilder.AddMarkupContent(59, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                        cancelBuilder.AddContent(60, _loc["CANCEL"].Value);
                    }));
                    toolbarBuilder.CloseComponent();
                    return;
                }
                // The add button appears only when the component is editable and the host has not
                // turned it off. It navigates to the new-student page.
                if (!isReadonly && HasAddNewProspect)
                {
                    toolbarBuilder.OpenComponent<GridCommandButton>(61);
                    toolbarBuilder.AddAttribute(62, "Icon", FontIcon.AddTable);
                    toolbarBuilder.AddAttribute(63, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewProspectClick));
                    toolbarBuilder.AddAttribute(64, "ChildContent", (RenderFragment)(addBuilder =>
                    {
                        addBuilder.AddContent(65, _loc["ADD_NEW"].Value);
                    }));
                    toolbarBuilder.CloseComponent();
                }
                toolbarBuilder.AddMarkupContent(66, "<span class=\"k-toolbar-spacer\"></span>");
                // The search box filters on searchFields and waits 1000 ms after the last
                // keystroke before the grid starts a new read.
                toolbarBuilder.OpenComponent<GridSearchBox>(67);
                toolbarBuilder.AddAttribute(68, "Fields", (IList<string>)searchFields);
                toolbarBuilder.AddAttribute(69, "DebounceDelay", 1000);
                toolbarBuilder.CloseComponent();
                toolbarBuilder.AddMarkupContent(70, "\n                            ");
                // The ExcelExport command makes this button run the grid's built-in export
                // configured in GridExport. Read-only mode disables the button rather than hiding
                // it.
                toolbarBuilder.OpenComponent<GridCommandButton>(71);
                toolbarBuilder.AddAttribute(72, "Enabled", !isReadonly);
                toolbarBuilder.AddAttribute(73, "Command", "ExcelExport");
                toolbarBuilder.AddAttribute(74, "ChildContent", (RenderFragment)(exportButtonBuilder =>
                {
                    exportButtonBuilder.OpenElement(75, "i");
                    exportButtonBuilder.AddAttribute(76, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    exportButtonBuilder.AddAttribute(77, "style", "color: green;");
                    exportButtonBuilder.AddAttribute(78, "class", "far fa-file-excel");
                    exportButtonBuilder.CloseElement();
                }));
                toolbarBuilder.CloseComponent();
                // The refresh button calls HandleRefreshClick, which rebinds the grid and so runs
                // a new OnRead.
                toolbarBuilder.OpenComponent<GridCommandButton>(79);
                toolbarBuilder.AddAttribute(80, "Title", _loc["REFRESH"].Value);
                toolbarBuilder.AddAttribute(81, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                toolbarBuilder.AddAttribute(82, "ChildContent", (RenderFragment)(refreshBuilder =>
                {
                    refreshBuilder.AddMarkupContent(83, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                }));
                toolbarBuilder.CloseComponent();
            }));
            builder.AddAttribute(84, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                // The checkbox column is kept out of the column menu and the column chooser, so
                // the user cannot hide it. Its header checkbox uses SelectAllMode.All.
                columnsBuilder.OpenComponent<GridCheckboxColumn>(85);
                columnsBuilder.AddAttribute(86, "ShowColumnMenu", false);
                columnsBuilder.AddAttribute(87, "ShowColumnChooser", false);
                columnsBuilder.AddAttribute(88, "VisibleInColumnChooser", false);
                columnsBuilder.AddAttribute(89, "SelectAll", true);
                columnsBuilder.AddAttribute(90, "SelectAllMode", GridSelectAllMode.All);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(91, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(92);
                columnsBuilder.AddAttribute(93, "Width", "180px");
                columnsBuilder.AddAttribute(94, "Field", "Name");
                columnsBuilder.AddAttribute(95, "Title", _loc["NAME"].Value);
                // Name cells render as a link button that carries the row's StudentId. A context
                // that is not a HoldGridModel renders an empty cell.
                columnsBuilder.AddAttribute(96, "Template", new RenderFragment<object>(nameContext => templateBuilder =>
                {
                    if (nameContext is HoldGridModel _holdListRow)
                    {
                        templateBuilder.OpenComponent<StudentLinkButton>(97);
                        templateBuilder.AddAttribute(98, "StudentId", _holdListRow.StudentId);
                        templateBuilder.AddAttribute(99, "LinkText", _holdListRow.Name);
                        templateBuilder.CloseComponent();
                    }
                }));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(100, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(101);
                columnsBuilder.AddAttribute(102, "Visible", false);
                columnsBuilder.AddAttribute(103, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(104, "Width", "150px");
                columnsBuilder.AddAttribute(105, "Field", "FirstName");
                columnsBuilder.AddAttribute(106, "Title", _loc["FIRST_NAME"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(107, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(108);
                columnsBuilder.AddAttribute(109, "Visible", false);
                columnsBuilder.AddAttribute(110, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(111, "Width", "150px");
                columnsBuilder.AddAttribute(112, "Field", "LastName");
                columnsBuilder.AddAttribute(113, "Title", _loc["LAST_NAME"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(114, "\n                        ");

                // The student number column is always visible and left out of the chooser, so it
                // cannot be hidden. It is also the field the search box targets.
                columnsBuilder.OpenComponent<GridColumn>(115);
                columnsBuilder.AddAttribute(116, "Visible", true);
                columnsBuilder.AddAttribute(117, "VisibleInColumnChooser", false);
                columnsBuilder.AddAttribute(118, "Width", "150px");
                columnsBuilder.AddAttribute(119, "Field", "StudentIdentifier");
                columnsBuilder.AddAttribute(120, "Title", _loc["STUDENT_NUMBER"].Value);
                columnsBuilder.AddAttribute(121, "Template", new RenderFragment<object>(idContext => templateBuilder =>
                {
                    if (idContext is HoldGridModel _holdListRow)
                    {
                        templateBuilder.OpenComponent<StudentLinkButton>(122);
                        templateBuilder.AddAttribute(123, "StudentId", _holdListRow.StudentId);
                        templateBuilder.AddAttribute(124, "LinkText", _holdListRow.StudentIdentifier);
                        templateBuilder.CloseComponent();
                    }
                }));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(125, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(126);
                columnsBuilder.AddAttribute(127, "Width", "150px");
                columnsBuilder.AddAttribute(128, "Field", "StatusName");
                columnsBuilder.AddAttribute(129, "Title", _loc["STUDENT_STATUS"].Value);
                // Each lookup column pairs its field with the matching reference list. The list is
                // taken as it stands when this render runs, so menus built after InitializeLists
                // finishes show the loaded items.
                columnsBuilder.AddAttribute(130, "FilterMenuTemplate", ComboBoxFilter("StatusName", _statuses));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(138, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(139);
                columnsBuilder.AddAttribute(140, "Width", "150px");
                columnsBuilder.AddAttribute(141, "Field", "CampusName");
                columnsBuilder.AddAttribute(142, "Title", _loc["CAMPUS"].Value);
                columnsBuilder.AddAttribute(143, "FilterMenuTemplate", ComboBoxFilter("CampusName", _campuses));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(151, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(152);
                columnsBuilder.AddAttribute(153, "Width", "150px");
                columnsBuilder.AddAttribute(154, "Field", "ProgramName");
                columnsBuilder.AddAttribute(155, "Title", _loc["PROGRAM"].Value);
                columnsBuilder.AddAttribute(156, "FilterMenuTemplate", ComboBoxFilter("ProgramName", _programs));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(164, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(165);
                columnsBuilder.AddAttribute(166, "Width", "180px");
                columnsBuilder.AddAttribute(167, "Field", "StartTermName");
                columnsBuilder.AddAttribute(168, "Title", _loc["START_TERM"].Value);
                columnsBuilder.AddAttribute(169, "FilterMenuTemplate", ComboBoxFilter("StartTermName", _terms));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(177, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(178);
                columnsBuilder.AddAttribute(179, "Width", "150px");
                columnsBuilder.AddAttribute(180, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(181, "Field", "HoldReason");
                columnsBuilder.AddAttribute(182, "Title", _loc["HOLD_REASON"].Value);
                columnsBuilder.AddAttribute(183, "FilterMenuTemplate", ComboBoxFilter("HoldReason", _holdReasons));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(191, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(192);
                columnsBuilder.AddAttribute(193, "Width", "140px");
                columnsBuilder.AddAttribute(194, "Field", "DatePlacedOnHold");
                columnsBuilder.AddAttribute(195, "Title", _loc["DATE_PLACED_ON_HOLD"].Value);
                columnsBuilder.AddAttribute(196, "Template", new RenderFragment<object>(appContext => templateBuilder =>
                {
                    var _holdListRow = appContext as HoldGridModel;
                    templateBuilder.OpenElement(197, "span");
                    templateBuilder.AddAttribute(198, "style", "white-space: nowrap;");
                    // Dates whose date part equals DateTime.MinValue's, the default of an unset
                    // DateTime, show as blank. Other values are wrapped in a DateTimeOffset, whose
                    // offset follows the DateTime's Kind, and then formatted by
                    // ToLocalDateTimeString. white-space nowrap keeps the text on one line.
                    templateBuilder.AddContent(199, (_holdListRow.DatePlacedOnHold.Date == DateTime.MinValue.Date) ? string.Empty : new DateTimeOffset(_holdListRow.DatePlacedOnHold).ToLocalDateTimeString());
                    templateBuilder.CloseElement();
                }));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(200, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(201);
                columnsBuilder.AddAttribute(202, "Width", "140px");
                columnsBuilder.AddAttribute(203, "Field", "DateHoldReleased");
                columnsBuilder.AddAttribute(204, "Title", _loc["DATE_HOLD_RELEASED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(205, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(206);
                columnsBuilder.AddAttribute(207, "Width", "150px");
                columnsBuilder.AddAttribute(208, "Visible", false);
                columnsBuilder.AddAttribute(209, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(210, "Field", "AcademicStandingStatusName");
                columnsBuilder.AddAttribute(211, "Title", _loc["ACADEMIC_STANDING"].Value);
                columnsBuilder.AddAttribute(212, "FilterMenuTemplate", ComboBoxFilter("AcademicStandingStatusName", _academicStandingStatuses));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(220, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(221);
                columnsBuilder.AddAttribute(222, "Width", "150px");
                columnsBuilder.AddAttribute(223, "Visible", false);
                columnsBuilder.AddAttribute(224, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(225, "Field", "AcademicStandingStatusCode");
                columnsBuilder.AddAttribute(226, "Title", _loc["A_S_CODE"].Value);
                columnsBuilder.AddAttribute(227, "FilterMenuTemplate", ComboBoxFilter("AcademicStandingStatusCode", _academicStandingStatuses));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(235, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(236);
                columnsBuilder.AddAttribute(237, "Width", "150px");
                columnsBuilder.AddAttribute(238, "Visible", false);
                columnsBuilder.AddAttribute(239, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(240, "Field", "SapStatusName");
                columnsBuilder.AddAttribute(241, "Title", _loc["SAP_STATUS"].Value);
                columnsBuilder.AddAttribute(242, "FilterMenuTemplate", ComboBoxFilter("SapStatusName", _sapstatuses));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(250, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(251);
                columnsBuilder.AddAttribute(252, "Visible", false);
                columnsBuilder.AddAttribute(253, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(254, "Width", "120px");
                columnsBuilder.AddAttribute(255, "Field", "CountryCode");
                columnsBuilder.AddAttribute(256, "Title", _loc["COUNTRY_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(257, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(258);
                columnsBuilder.AddAttribute(259, "Visible", false);
                columnsBuilder.AddAttribute(260, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(261, "Width", "120px");
                columnsBuilder.AddAttribute(262, "Field", "CountryName");
                columnsBuilder.AddAttribute(263, "Title", _loc["COUNTRY"].Value);
                columnsBuilder.AddAttribute(264, "FilterMenuTemplate", ComboBoxFilter("CountryName", _countries));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(272, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(273);
                columnsBuilder.AddAttribute(274, "Visible", false);
                columnsBuilder.AddAttribute(275, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(276, "Width", "120px");
                columnsBuilder.AddAttribute(277, "Field", "State");
                columnsBuilder.AddAttribute(278, "Title", _loc["STATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(279, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(280);
                columnsBuilder.AddAttribute(281, "Visible", false);
                columnsBuilder.AddAttribute(282, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(283, "Width", "120px");
                columnsBuilder.AddAttribute(284, "Field", "City");
                columnsBuilder.AddAttribute(285, "Title", _loc["CITY"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(286, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(287);
                columnsBuilder.AddAttribute(288, "Visible", false);
                columnsBuilder.AddAttribute(289, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(290, "Width", "120px");
                columnsBuilder.AddAttribute(291, "Field", "Address");
                columnsBuilder.AddAttribute(292, "Title", _loc["ADDRESS"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(293, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(294);
                columnsBuilder.AddAttribute(295, "Visible", false);
                columnsBuilder.AddAttribute(296, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(297, "Width", "120px");
                columnsBuilder.AddAttribute(298, "Field", "ZipCode");
                columnsBuilder.AddAttribute(299, "Title", _loc["ZIPCODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(300, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(301);
                columnsBuilder.AddAttribute(302, "Visible", false);
                columnsBuilder.AddAttribute(303, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(304, "Width", "120px");
                columnsBuilder.AddAttribute(305, "Field", "SchoolEmailAddress");
                columnsBuilder.AddAttribute(306, "Title", _loc["SCHOOL_EMAIL_ADDRESS"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(307, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(308);
                columnsBuilder.AddAttribute(309, "Visible", false);
                columnsBuilder.AddAttribute(310, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(311, "Width", "120px");
                columnsBuilder.AddAttribute(312, "Field", "EmailAddress");
                columnsBuilder.AddAttribute(313, "Title", _loc["PERSONAL_EMAIL_ADDRESS"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(314, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(315);
                columnsBuilder.AddAttribute(316, "Visible", false);
                columnsBuilder.AddAttribute(317, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(318, "Width", "120px");
                columnsBuilder.AddAttribute(319, "Field", "MobileNumber");
                columnsBuilder.AddAttribute(320, "Title", _loc["MOBILE_NUMBER"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(321, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(322);
                columnsBuilder.AddAttribute(323, "Visible", false);
                columnsBuilder.AddAttribute(324, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(325, "Width", "120px");
                columnsBuilder.AddAttribute(326, "Field", "OtherNumber");
                columnsBuilder.AddAttribute(327, "Title", _loc["OTHER_NUMBER"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(328, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(329);
                columnsBuilder.AddAttribute(330, "Visible", false);
                columnsBuilder.AddAttribute(331, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(332, "Width", "120px");
                columnsBuilder.AddAttribute(333, "Field", "BirthDate");
                columnsBuilder.AddAttribute(334, "Title", _loc["BIRTHDATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(335, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(336);
                columnsBuilder.AddAttribute(337, "Visible", false);
                columnsBuilder.AddAttribute(338, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(339, "Width", "120px");
                columnsBuilder.AddAttribute(340, "Field", "CitizenshipCode");
                columnsBuilder.AddAttribute(341, "Title", _loc["CITIZENSHIP_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(342, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(343);
                columnsBuilder.AddAttribute(344, "Visible", false);
                columnsBuilder.AddAttribute(345, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(346, "Width", "120px");
                columnsBuilder.AddAttribute(347, "Field", "CitizenshipName");
                columnsBuilder.AddAttribute(348, "Title", _loc["CITIZENSHIP"].Value);
                columnsBuilder.AddAttribute(349, "FilterMenuTemplate", ComboBoxFilter("CitizenshipName", _citizenships));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(357, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(358);
                columnsBuilder.AddAttribute(359, "Visible", false);
                columnsBuilder.AddAttribute(360, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(361, "Width", "120px");
                columnsBuilder.AddAttribute(362, "Field", "NationalityCode");
                columnsBuilder.AddAttribute(363, "Title", _loc["NATIONALITY_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(364, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(365);
                columnsBuilder.AddAttribute(366, "Visible", false);
                columnsBuilder.AddAttribute(367, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(368, "Width", "120px");
                columnsBuilder.AddAttribute(369, "Field", "NationalityName");
                columnsBuilder.AddAttribute(370, "Title", _loc["NATIONALITY"].Value);
                columnsBuilder.AddAttribute(371, "FilterMenuTemplate", ComboBoxFilter("NationalityName", _nationalities));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(379, "\n\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(380);
                columnsBuilder.AddAttribute(381, "Visible", false);
                columnsBuilder.AddAttribute(382, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(383, "Width", "120px");
                columnsBuilder.AddAttribute(384, "Field", "Sex");
                columnsBuilder.AddAttribute(385, "Title", _loc["SEX"].Value);
                columnsBuilder.AddAttribute(386, "FilterMenuTemplate", ComboBoxFilter("Sex", _sexes));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(394, "\n                        ");

                // Shift columns set Visible to false but do not set VisibleInColumnChooser, so the
                // grid's default applies for the chooser.
                columnsBuilder.OpenComponent<GridColumn>(395);
                columnsBuilder.AddAttribute(396, "Width", "150px");
                columnsBuilder.AddAttribute(397, "Visible", false);
                columnsBuilder.AddAttribute(398, "Field", "ShiftName");
                columnsBuilder.AddAttribute(399, "Title", _loc["SHIFT_NAME"].Value);
                columnsBuilder.AddAttribute(400, "FilterMenuTemplate", ComboBoxFilter("ShiftName", _shifts));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(408, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(409);
                columnsBuilder.AddAttribute(410, "Width", "150px");
                columnsBuilder.AddAttribute(411, "Visible", false);
                columnsBuilder.AddAttribute(412, "Field", "ShiftCode");
                columnsBuilder.AddAttribute(413, "Title", _loc["SHIFT_CODE"].Value);
                columnsBuilder.AddAttribute(414, "FilterMenuTemplate", ComboBoxFilter("ShiftCode", _shifts));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(422, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(423);
                columnsBuilder.AddAttribute(424, "Visible", false);
                columnsBuilder.AddAttribute(425, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(426, "Width", "120px");
                columnsBuilder.AddAttribute(427, "Field", "StatusCode");
                columnsBuilder.AddAttribute(428, "Title", _loc["STATUS_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(429, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(430);
                columnsBuilder.AddAttribute(431, "Visible", false);
                columnsBuilder.AddAttribute(432, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(433, "Width", "120px");
                columnsBuilder.AddAttribute(434, "Field", "SapStatusCode");
                columnsBuilder.AddAttribute(435, "Title", _loc["SAP_STATUS_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(436, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(437);
                columnsBuilder.AddAttribute(438, "Visible", false);
                columnsBuilder.AddAttribute(439, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(440, "Width", "120px");
                columnsBuilder.AddAttribute(441, "Field", "CreditsComplete");
                columnsBuilder.AddAttribute(442, "Title", _loc["CREDITS_COMPLETE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(443, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(444);
                columnsBuilder.AddAttribute(445, "Visible", false);
                columnsBuilder.AddAttribute(446, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(447, "Width", "120px");
                columnsBuilder.AddAttribute(448, "Field", "CreditsTaking");
                columnsBuilder.AddAttribute(449, "Title", _loc["CREDITS_TAKING"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(450, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(451);
                columnsBuilder.AddAttribute(452, "Visible", false);
                columnsBuilder.AddAttribute(453, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(454, "Width", "120px");
                columnsBuilder.AddAttribute(455, "Field", "CampusCode");
                columnsBuilder.AddAttribute(456, "Title", _loc["CAMPUS_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(457, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(458);
                columnsBuilder.AddAttribute(459, "Visible", false);
                columnsBuilder.AddAttribute(460, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(461, "Width", "120px");
                columnsBuilder.AddAttribute(462, "Field", "DegreeCode");
                columnsBuilder.AddAttribute(463, "Title", _loc["DEGREE_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(464, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(465);
                columnsBuilder.AddAttribute(466, "Visible", false);
                columnsBuilder.AddAttribute(467, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(468, "Width", "120px");
                columnsBuilder.AddAttribute(469, "Field", "DegreeName");
                columnsBuilder.AddAttribute(470, "Title", _loc["DEGREE"].Value);
                columnsBuilder.AddAttribute(471, "FilterMenuTemplate", ComboBoxFilter("DegreeName", _degrees));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(479, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(480);
                columnsBuilder.AddAttribute(481, "Visible", false);
                columnsBuilder.AddAttribute(482, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(483, "Width", "120px");
                columnsBuilder.AddAttribute(484, "Field", "GradeLevelCode");
                columnsBuilder.AddAttribute(485, "Title", _loc["GRADE_LEVEL_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(486, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(487);
                columnsBuilder.AddAttribute(488, "Visible", false);
                columnsBuilder.AddAttribute(489, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(490, "Width", "120px");
                columnsBuilder.AddAttribute(491, "Field", "GradeLevelName");
                columnsBuilder.AddAttribute(492, "Title", _loc["GRADE_LEVEL"].Value);
                columnsBuilder.AddAttribute(493, "FilterMenuTemplate", ComboBoxFilter("GradeLevelName", _gradeLevels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(501, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(502);
                columnsBuilder.AddAttribute(503, "Visible", false);
                columnsBuilder.AddAttribute(504, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(505, "Width", "120px");
                columnsBuilder.AddAttribute(506, "Field", "ProgramCode");
                columnsBuilder.AddAttribute(507, "Title", _loc["PROGRAM_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(508, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(509);
                columnsBuilder.AddAttribute(510, "Visible", false);
                columnsBuilder.AddAttribute(511, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(512, "Width", "120px");
                columnsBuilder.AddAttribute(513, "Field", "StartTermCode");
                columnsBuilder.AddAttribute(514, "Title", _loc["START_TERM_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(515, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(516);
                columnsBuilder.AddAttribute(517, "Visible", false);
                columnsBuilder.AddAttribute(518, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(519, "Width", "120px");
                columnsBuilder.AddAttribute(520, "Field", "OverallGpa");
                columnsBuilder.AddAttribute(521, "Title", _loc["OVERALL_GPA"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(522, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(523);
                columnsBuilder.AddAttribute(524, "Visible", false);
                columnsBuilder.AddAttribute(525, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(526, "Width", "120px");
                columnsBuilder.AddAttribute(527, "Field", "CipName");
                columnsBuilder.AddAttribute(528, "Title", _loc["CIP_NAME"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(529, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(530);
                columnsBuilder.AddAttribute(531, "Visible", false);
                columnsBuilder.AddAttribute(532, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(533, "Width", "120px");
                columnsBuilder.AddAttribute(534, "Field", "CatalogCode");
                columnsBuilder.AddAttribute(535, "Title", _loc["CATALOG_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(536, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(537);
                columnsBuilder.AddAttribute(538, "Visible", false);
                columnsBuilder.AddAttribute(539, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(540, "Width", "120px");
                columnsBuilder.AddAttribute(541, "Field", "CatalogName");
                columnsBuilder.AddAttribute(542, "Title", _loc["CATALOG"].Value);
                columnsBuilder.AddAttribute(543, "FilterMenuTemplate", ComboBoxFilter("CatalogName", _catalogs));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(551, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(552);
                columnsBuilder.AddAttribute(553, "Visible", false);
                columnsBuilder.AddAttribute(554, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(555, "Width", "120px");
                columnsBuilder.AddAttribute(556, "Field", "ExpectedCompletionDate");
                columnsBuilder.AddAttribute(557, "Title", _loc["EXPECTED_COMPLETION_DATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(558, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(559);
                columnsBuilder.AddAttribute(560, "Visible", false);
                columnsBuilder.AddAttribute(561, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(562, "Width", "120px");
                columnsBuilder.AddAttribute(563, "Field", "ExpectedStartDate");
                columnsBuilder.AddAttribute(564, "Title", _loc["EXPECTED_START_DATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(565, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(566);
                columnsBuilder.AddAttribute(567, "Visible", false);
                columnsBuilder.AddAttribute(568, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(569, "Width", "120px");
                columnsBuilder.AddAttribute(570, "Field", "LastDateAttended");
                columnsBuilder.AddAttribute(571, "Title", _loc["LAST_DATE_ATTENDED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(572, "\n\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(573);
                columnsBuilder.AddAttribute(574, "Visible", false);
                columnsBuilder.AddAttribute(575, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(576, "Width", "120px");
                columnsBuilder.AddAttribute(577, "Field", "LOAStartDate");
                columnsBuilder.AddAttribute(578, "Title", _loc["LOA_START_DATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(579, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(580);
                columnsBuilder.AddAttribute(581, "Visible", false);
                columnsBuilder.AddAttribute(582, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(583, "Width", "120px");
                columnsBuilder.AddAttribute(584, "Field", "LOAEndDate");
                columnsBuilder.AddAttribute(585, "Title", _loc["LOA_END_DATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(586, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(587);
                columnsBuilder.AddAttribute(588, "Visible", false);
                columnsBuilder.AddAttribute(589, "Width", "140px");
                columnsBuilder.AddAttribute(590, "Field", "LeadCreationDate");
                columnsBuilder.AddAttribute(591, "Title", _loc["LEAD_CREATION_DATE"].Value);
                // Same rule as the date placed on hold column: an unset date shows as blank, and
                // any other date is formatted as a local date and time.
                columnsBuilder.AddAttribute(592, "Template", new RenderFragment<object>(appContext => templateBuilder =>
                {
                    var _holdListRow = appContext as HoldGridModel;
                    templateBuilder.OpenElement(593, "span");
                    templateBuilder.AddAttribute(594, "style", "white-space: nowrap;");
                    templateBuilder.AddContent(595, (_holdListRow.LeadCreationDate.Date == DateTime.MinValue.Date) ? string.Empty : new DateTimeOffset(_holdListRow.LeadCreationDate).ToLocalDateTimeString());
                    templateBuilder.CloseElement();
                }));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(596, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(597);
                columnsBuilder.AddAttribute(598, "Visible", false);
                columnsBuilder.AddAttribute(599, "Width", "140px");
                columnsBuilder.AddAttribute(600, "Field", "ApplicationStartedDate");
                columnsBuilder.AddAttribute(601, "Title", _loc["APPLICATION_STARTED_DATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(602, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(603);
                columnsBuilder.AddAttribute(604, "Visible", false);
                columnsBuilder.AddAttribute(605, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(606, "Width", "120px");
                columnsBuilder.AddAttribute(607, "Field", "StartDate");
                columnsBuilder.AddAttribute(608, "Title", _loc["DATE_STARTED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(609, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(610);
                columnsBuilder.AddAttribute(611, "Visible", false);
                columnsBuilder.AddAttribute(612, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(613, "Width", "120px");
                columnsBuilder.AddAttribute(614, "Field", "CompletionDate");
                columnsBuilder.AddAttribute(615, "Title", _loc["DATE_COMPLETED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(616, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(617);
                columnsBuilder.AddAttribute(618, "Visible", false);
                columnsBuilder.AddAttribute(619, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(620, "Width", "120px");
                columnsBuilder.AddAttribute(621, "Field", "DateEnrolled");
                columnsBuilder.AddAttribute(622, "Title", _loc["DATE_ENROLLED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(623, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(624);
                columnsBuilder.AddAttribute(625, "Visible", false);
                columnsBuilder.AddAttribute(626, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(627, "Width", "120px");
                columnsBuilder.AddAttribute(628, "Field", "DateSubmitted");
                columnsBuilder.AddAttribute(629, "Title", _loc["DATE_SUBMITTED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(630, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(631);
                columnsBuilder.AddAttribute(632, "Visible", false);
                columnsBuilder.AddAttribute(633, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(634, "Width", "120px");
                columnsBuilder.AddAttribute(635, "Field", "AcademicsAdvisor");
                columnsBuilder.AddAttribute(636, "Title", _loc["ACADEMICS_ADVISOR"].Value);
                // All six advisor columns share the same advisors list for their filter menus.
                columnsBuilder.AddAttribute(637, "FilterMenuTemplate", ComboBoxFilter("AcademicsAdvisor", _advisors));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(645, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(646);
                columnsBuilder.AddAttribute(647, "Visible", false);
                columnsBuilder.AddAttribute(648, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(649, "Width", "120px");
                columnsBuilder.AddAttribute(650, "Field", "AdmissionsAdvisor");
                columnsBuilder.AddAttribute(651, "Title", _loc["ADMISSIONS_ADVISOR"].Value);
                columnsBuilder.AddAttribute(652, "FilterMenuTemplate", ComboBoxFilter("AdmissionsAdvisor", _advisors));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(660, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(661);
                columnsBuilder.AddAttribute(662, "Visible", false);
                columnsBuilder.AddAttribute(663, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(664, "Width", "120px");
                columnsBuilder.AddAttribute(665, "Field", "CareerServicesAdvisor");
                columnsBuilder.AddAttribute(666, "Title", _loc["CAREER_SERVICES_ADVISOR"].Value);
                columnsBuilder.AddAttribute(667, "FilterMenuTemplate", ComboBoxFilter("CareerServicesAdvisor", _advisors));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(675, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(676);
                columnsBuilder.AddAttribute(677, "Visible", false);
                columnsBuilder.AddAttribute(678, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(679, "Width", "120px");
                columnsBuilder.AddAttribute(680, "Field", "FinancialAidAdvisor");
                columnsBuilder.AddAttribute(681, "Title", _loc["FINANCIAL_AID_ADVISOR"].Value);
                columnsBuilder.AddAttribute(682, "FilterMenuTemplate", ComboBoxFilter("FinancialAidAdvisor", _advisors));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(690, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(691);
                columnsBuilder.AddAttribute(692, "Visible", false);
                columnsBuilder.AddAttribute(693, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(694, "Width", "120px");
                columnsBuilder.AddAttribute(695, "Field", "InternationalAdvisor");
                columnsBuilder.AddAttribute(696, "Title", _loc["INTERNATIONAL_ADVISOR"].Value);
                columnsBuilder.AddAttribute(697, "FilterMenuTemplate", ComboBoxFilter("InternationalAdvisor", _advisors));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(705, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(706);
                columnsBuilder.AddAttribute(707, "Visible", false);
                columnsBuilder.AddAttribute(708, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(709, "Width", "120px");
                columnsBuilder.AddAttribute(710, "Field", "StudentAccountAdvisor");
                columnsBuilder.AddAttribute(711, "Title", _loc["STUDENT_ACCOUNT_ADVISOR"].Value);
                columnsBuilder.AddAttribute(712, "FilterMenuTemplate", ComboBoxFilter("StudentAccountAdvisor", _advisors));
                columnsBuilder.CloseComponent();
            }));
            // Captures the grid instance so RefreshGrid and SetupSearchFields can call Rebind and
            // GetState. The cast matches the TelerikGrid component opened above.
            builder.AddComponentReferenceCapture(720, value => _resultsGridRef = (TelerikGrid<HoldGridModel>)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The same handling as the OnStateChanged callback built in BuildHoldGrid, written as a
        /// named method.
        /// </summary>
        private void HandleGridStateChanged(GridStateEventArgs<HoldGridModel> args)
        {
            OnResultsGridStateChangedHandler(args);
        }

        /// <summary>
        /// Named form of the selection callback; forwards the new selection to OnSelect.
        /// </summary>
        private void HandleSelectedItemsChanged(IEnumerable<HoldGridModel> list)
        {
            OnSelect(list);
        }

        /// <summary>
        /// Named form of the PageSizeChanged callback. It stores the new size so later renders pass
        /// it back to the grid.
        /// </summary>
        private void HandlePageSizeChanged(int value)
        {
            pageSize = value;
        }

        /// <summary>
        /// Builds the pager settings on their own, using AddComponentParameter with the same
        /// sequence numbers and values as the GridSettings fragment in BuildHoldGrid.
        /// </summary>
        private void BuildPagerSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(42);
            builder.AddComponentParameter(43, "InputType", PagerInputType.Input);
            builder.AddComponentParameter(44, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the toolbar as a separate fragment with the same branches as the
        /// GridToolBarTemplate in BuildHoldGrid. While cts is non-null it shows the loading view
        /// with a cancel button. Otherwise it shows the optional add button, the search box, the
        /// export button and the refresh button.
        /// </summary>
        private void BuildToolbar(RenderTreeBuilder builder)
        {
            if (cts != null)
            {
                builder.OpenElement(50, "span");
                builder.AddContent(51, _loc["LOADING"].Value);
                builder.AddContent(52, " \u00A0");
                builder.CloseElement();
                builder.AddMarkupContent(53, "\n                            ");
                builder.OpenComponent<TelerikLoader>(54);
                builder.CloseComponent();
                builder.AddMarkupContent(55, "\n                            ");
                builder.OpenComponent<TelerikButton>(56);
                builder.AddComponentParameter(57, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                builder.AddAttribute(58, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(59, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                    content.AddContent(60, _loc["CANCEL"].Value);
                }));
                builder.CloseComponent();
                return;
            }

            if (!isReadonly && HasAddNewProspect)
            {
                builder.OpenComponent<GridCommandButton>(61);
                // The add button here uses the plus icon. The value is cast to object so it goes
                // through the non-generic AddComponentParameter overload.
                builder.AddComponentParameter(62, "Icon", (object)FontIcon.Plus);
                builder.AddComponentParameter(63, "OnClick",
                    EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewProspectClick));
                builder.AddAttribute(64, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(65, _loc["ADD_NEW"].Value);
                }));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(66, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridSearchBox>(67);
            builder.AddComponentParameter(68, "Fields", (IList<string>)searchFields);
            builder.AddComponentParameter(69, "DebounceDelay", 1000);
            builder.CloseComponent();
            builder.AddMarkupContent(70, "\n                            ");
            builder.OpenComponent<GridCommandButton>(71);
            builder.AddComponentParameter(72, "Enabled", !isReadonly);
            builder.AddComponentParameter(73, "Command", "ExcelExport");
            builder.AddAttribute(74, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(75, "i");
                content.AddAttribute(76, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(77, "style", "color: green;");
                content.AddAttribute(78, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.OpenComponent<GridCommandButton>(79);
            builder.AddComponentParameter(80, "Title", _loc["REFRESH"].Value);
            builder.AddComponentParameter(81, "OnClick",
                EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(82, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(83, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits the checkbox column and every data column through AddColumn, in the same order and
        /// with the same outer sequence numbers as BuildHoldGrid. Lookup columns here get
        /// MultiSelectFilter menus instead of the combo box, so one column can filter on several
        /// values joined with Or. The two optional flags map to Visible and VisibleInColumnChooser.
        /// For example, FirstName passes false and true, so it is hidden but listed in the chooser,
        /// while Name passes neither and keeps the grid's defaults.
        /// </summary>
        private void RenderHoldColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCheckboxColumn>(85);
            builder.AddComponentParameter(86, "ShowColumnMenu", false);
            builder.AddComponentParameter(87, "ShowColumnChooser", false);
            builder.AddComponentParameter(88, "VisibleInColumnChooser", false);
            builder.AddComponentParameter(89, "SelectAll", true);
            builder.AddComponentParameter(90, "SelectAllMode", GridSelectAllMode.All);
            builder.CloseComponent();

            // Name and StudentIdentifier cells render student links. DatePlacedOnHold and
            // LeadCreationDate use DateTemplate, which blanks unset dates.
            AddColumn(builder, 92, "Name", "NAME", "180px", template: StudentLinkTemplate(hold => hold.Name));
            AddColumn(builder, 101, "FirstName", "FIRST_NAME", "150px", false, true);
            AddColumn(builder, 108, "LastName", "LAST_NAME", "150px", false, true);
            AddColumn(builder, 115, "StudentIdentifier", "STUDENT_NUMBER", "150px", true, false, template: StudentLinkTemplate(hold => hold.StudentIdentifier));
            AddColumn(builder, 126, "StatusName", "STUDENT_STATUS", "150px", filterMenuTemplate: MultiSelectFilter(() => _statuses, "StatusName"));
            AddColumn(builder, 139, "CampusName", "CAMPUS", "150px", filterMenuTemplate: MultiSelectFilter(() => _campuses, "CampusName"));
            AddColumn(builder, 152, "ProgramName", "PROGRAM", "150px", filterMenuTemplate: MultiSelectFilter(() => _programs, "ProgramName"));
            AddColumn(builder, 165, "StartTermName", "START_TERM", "180px", filterMenuTemplate: MultiSelectFilter(() => _terms, "StartTermName"));
            AddColumn(builder, 178, "HoldReason", "HOLD_REASON", "150px", visibleInColumnChooser: true, filterMenuTemplate: MultiSelectFilter(() => _holdReasons, "HoldReason"));
            AddColumn(builder, 192, "DatePlacedOnHold", "DATE_PLACED_ON_HOLD", "140px", template: DateTemplate(hold => hold.DatePlacedOnHold));
            AddColumn(builder, 201, "DateHoldReleased", "DATE_HOLD_RELEASED", "140px");
            AddColumn(builder, 206, "AcademicStandingStatusName", "ACADEMIC_STANDING", "150px", false, true, filterMenuTemplate: MultiSelectFilter(() => _academicStandingStatuses, "AcademicStandingStatusName"));
            // Code columns pass Code as itemField, so the multi-select lists and stores codes that
            // match the code values in the column.
            AddColumn(builder, 221, "AcademicStandingStatusCode", "A_S_CODE", "150px", false, true, filterMenuTemplate: MultiSelectFilter(() => _academicStandingStatuses, "AcademicStandingStatusCode", "Code"));
            AddColumn(builder, 236, "SapStatusName", "SAP_STATUS", "150px", false, true, filterMenuTemplate: MultiSelectFilter(() => _sapstatuses, "SapStatusName"));

            AddColumn(builder, 251, "CountryCode", "COUNTRY_CODE", "120px", false, true);
            AddColumn(builder, 258, "CountryName", "COUNTRY", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _countries, "CountryName"));
            AddColumn(builder, 273, "State", "STATE", "120px", false, true);
            AddColumn(builder, 280, "City", "CITY", "120px", false, true);
            AddColumn(builder, 287, "Address", "ADDRESS", "120px", false, true);
            AddColumn(builder, 294, "ZipCode", "ZIPCODE", "120px", false, true);

            AddColumn(builder, 301, "SchoolEmailAddress", "SCHOOL_EMAIL_ADDRESS", "120px", false, true);
            AddColumn(builder, 308, "EmailAddress", "PERSONAL_EMAIL_ADDRESS", "120px", false, true);
            AddColumn(builder, 315, "MobileNumber", "MOBILE_NUMBER", "120px", false, true);
            AddColumn(builder, 322, "OtherNumber", "OTHER_NUMBER", "120px", false, true);

            AddColumn(builder, 329, "BirthDate", "BIRTHDATE", "120px", false, true);
            AddColumn(builder, 336, "CitizenshipCode", "CITIZENSHIP_CODE", "120px", false, true);
            AddColumn(builder, 343, "CitizenshipName", "CITIZENSHIP", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _citizenships, "CitizenshipName"));

            AddColumn(builder, 358, "NationalityCode", "NATIONALITY_CODE", "120px", false, true);
            AddColumn(builder, 365, "NationalityName", "NATIONALITY", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _nationalities, "NationalityName"));

            AddColumn(builder, 380, "Sex", "SEX", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _sexes, "Sex"));
            // Shift columns pass only visible false, leaving VisibleInColumnChooser at the grid's
            // default.
            AddColumn(builder, 395, "ShiftName", "SHIFT_NAME", "150px", false, filterMenuTemplate: MultiSelectFilter(() => _shifts, "ShiftName"));
            AddColumn(builder, 409, "ShiftCode", "SHIFT_CODE", "150px", false, filterMenuTemplate: MultiSelectFilter(() => _shifts, "ShiftCode", "Code"));

            AddColumn(builder, 423, "StatusCode", "STATUS_CODE", "120px", false, true);
            AddColumn(builder, 430, "SapStatusCode", "SAP_STATUS_CODE", "120px", false, true);
            AddColumn(builder, 437, "CreditsComplete", "CREDITS_COMPLETE", "120px", false, true);
            AddColumn(builder, 444, "CreditsTaking", "CREDITS_TAKING", "120px", false, true);
            AddColumn(builder, 451, "CampusCode", "CAMPUS_CODE", "120px", false, true);

            AddColumn(builder, 458, "DegreeCode", "DEGREE_CODE", "120px", false, true);
            AddColumn(builder, 465, "DegreeName", "DEGREE", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _degrees, "DegreeName"));
            AddColumn(builder, 480, "GradeLevelCode", "GRADE_LEVEL_CODE", "120px", false, true);
            AddColumn(builder, 487, "GradeLevelName", "GRADE_LEVEL", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _gradeLevels, "GradeLevelName"));
            AddColumn(builder, 502, "ProgramCode", "PROGRAM_CODE", "120px", false, true);
            AddColumn(builder, 509, "StartTermCode", "START_TERM_CODE", "120px", false, true);
            AddColumn(builder, 516, "OverallGpa", "OVERALL_GPA", "120px", false, true);
            AddColumn(builder, 523, "CipName", "CIP_NAME", "120px", false, true);

            AddColumn(builder, 530, "CatalogCode", "CATALOG_CODE", "120px", false, true);
            AddColumn(builder, 537, "CatalogName", "CATALOG", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _catalogs, "CatalogName"));

            AddColumn(builder, 552, "ExpectedCompletionDate", "EXPECTED_COMPLETION_DATE", "120px", false, true);
            AddColumn(builder, 559, "ExpectedStartDate", "EXPECTED_START_DATE", "120px", false, true);
            AddColumn(builder, 566, "LastDateAttended", "LAST_DATE_ATTENDED", "120px", false, true);

            AddColumn(builder, 573, "LOAStartDate", "LOA_START_DATE", "120px", false, true);
            AddColumn(builder, 580, "LOAEndDate", "LOA_END_DATE", "120px", false, true);

            AddColumn(builder, 587, "LeadCreationDate", "LEAD_CREATION_DATE", "140px", false, template: DateTemplate(hold => hold.LeadCreationDate));
            AddColumn(builder, 597, "ApplicationStartedDate", "APPLICATION_STARTED_DATE", "140px", false);

            AddColumn(builder, 603, "StartDate", "DATE_STARTED", "120px", false, true);
            AddColumn(builder, 610, "CompletionDate", "DATE_COMPLETED", "120px", false, true);
            AddColumn(builder, 617, "DateEnrolled", "DATE_ENROLLED", "120px", false, true);
            AddColumn(builder, 624, "DateSubmitted", "DATE_SUBMITTED", "120px", false, true);

            // The six advisor columns all read the same advisors list, each under its own field
            // name.
            AddColumn(builder, 631, "AcademicsAdvisor", "ACADEMICS_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "AcademicsAdvisor"));
            AddColumn(builder, 646, "AdmissionsAdvisor", "ADMISSIONS_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "AdmissionsAdvisor"));
            AddColumn(builder, 661, "CareerServicesAdvisor", "CAREER_SERVICES_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "CareerServicesAdvisor"));
            AddColumn(builder, 676, "FinancialAidAdvisor", "FINANCIAL_AID_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "FinancialAidAdvisor"));
            AddColumn(builder, 691, "InternationalAdvisor", "INTERNATIONAL_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "InternationalAdvisor"));
            AddColumn(builder, 706, "StudentAccountAdvisor", "STUDENT_ACCOUNT_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "StudentAccountAdvisor"));
        }

        /// <summary>
        /// Adds one GridColumn inside a region opened at the caller's sequence number. The inner
        /// sequence numbers 0 to 7 are scoped to that region, so they can repeat across calls
        /// without confusing Blazor's diff. Title is the localized text for titleKey. Visible,
        /// VisibleInColumnChooser, Template and FilterMenuTemplate are added only when supplied, so
        /// any left out keep the column's defaults. Each keeps its fixed sequence number whether or
        /// not the earlier ones were written.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, string width,
            bool? visible = null, bool? visibleInColumnChooser = null,
            RenderFragment<object> template = null, RenderFragment<FilterMenuTemplateContext> filterMenuTemplate = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Width", width);
            builder.AddComponentParameter(2, "Field", field);
            // The cast turns the LocalizedString into its text through its implicit conversion.
            builder.AddComponentParameter(3, "Title", (string)_loc[titleKey]);
            if (visible.HasValue)
            {
                builder.AddComponentParameter(4, "Visible", visible);
            }
            if (visibleInColumnChooser.HasValue)
            {
                builder.AddComponentParameter(5, "VisibleInColumnChooser", visibleInColumnChooser.Value);
            }
            if (template != null)
            {
                builder.AddComponentParameter(6, "Template", template);
            }
            if (filterMenuTemplate != null)
            {
                builder.AddComponentParameter(7, "FilterMenuTemplate", filterMenuTemplate);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds a filter menu with a TelerikMultiSelect of string values over the items getData
        /// returns at render time. That lets it see lists InitializeLists replaced after this
        /// fragment was created. The current selection is read from the column's composite by
        /// GetSelectFilterValues, and each change rewrites that composite through
        /// HandleSelectFilterValueChanged under field. itemField serves as both text and value, so
        /// the text the user sees is exactly the string that goes into the filter.
        /// </summary>
        private RenderFragment<FilterMenuTemplateContext> MultiSelectFilter<TItem>(Func<IEnumerable<TItem>> getData, string field, string itemField = "Name")
            => columnFilterContext => builder =>
            {
                builder.OpenComponent<TelerikMultiSelect<TItem, string>>(0);
                builder.AddComponentParameter(1, "Data", getData());
                builder.AddComponentParameter(2, "Value", GetSelectFilterValues(columnFilterContext));
                builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, values => HandleSelectFilterValueChanged(values, columnFilterContext, field)));
                builder.AddComponentParameter(4, "TextField", itemField);
                // Filterable lets the user type to narrow the option list; it does not filter the
                // grid.
                builder.AddComponentParameter(5, "Filterable", true);
                builder.AddComponentParameter(6, "ValueField", itemField);
                builder.CloseComponent();
            };

        /// <summary>
        /// Cell template that renders a StudentLinkButton for the row's StudentId, with link text
        /// chosen by getLinkText. A context that is not a HoldGridModel renders nothing. The method
        /// is static and uses fixed sequence numbers 0 to 2, so several columns can use it.
        /// </summary>
        private static RenderFragment<object> StudentLinkTemplate(Func<HoldGridModel, string> getLinkText)
            => context => builder =>
            {
                if (context is HoldGridModel hold)
                {
                    builder.OpenComponent<StudentLinkButton>(0);
                    builder.AddComponentParameter(1, "StudentId", hold.StudentId);
                    builder.AddComponentParameter(2, "LinkText", getLinkText(hold));
                    builder.CloseComponent();
                }
            };

        /// <summary>
        /// Cell template for a DateTime chosen by getDate. A value whose date part equals
        /// DateTime.MinValue's, such as default(DateTime), renders as an empty span. Any other
        /// value is wrapped in a DateTimeOffset, whose offset is zero for Utc and the local offset
        /// otherwise, and then formatted by ToLocalDateTimeString.
        /// </summary>
        private static RenderFragment<object> DateTemplate(Func<HoldGridModel, DateTime> getDate)
            => context => builder =>
            {
                var hold = context as HoldGridModel;
                var date = getDate(hold);
                builder.OpenElement(0, "span");
                builder.AddAttribute(1, "style", "white-space: nowrap;");
                builder.AddContent(2, date.Date == DateTime.MinValue.Date ? "" : new DateTimeOffset(date).ToLocalDateTimeString());
                builder.CloseElement();
            };

        /// <summary>
        /// Set by the dependency injection container before the component's lifecycle methods run.
        /// null! only suppresses nullable warnings until then.
        /// </summary>
        [Inject] private IAcademicsConstantLists _constantLists { get; set; } = null!;
        [Inject] private IAcademicConfigurationsService _academicConfigurationsService { get; set; } = null!;
        [Inject] private IHoldReasonsService _holdReasonsService { get; set; } = null!;
        [Inject] private IConstantListsServices _constantListsServices { get; set; } = null!;
        [Inject] private IDegreesService _degreesService { get; set; } = null!;
        [Inject] private IGradeLevelsService _gradeLevelsService { get; set; } = null!;
        [Inject] private IShiftsService _shiftsService { get; set; } = null!;
        [Inject] private ISettingsService _settingsService { get; set; } = null!;
        [Inject] private ISchoolCatalogServices _schoolCatalogServices { get; set; } = null!;
        [Inject] private IJSRuntime _js { get; set; } = null!;
        [Inject] private IStudentsService _studentService { get; set; } = null!;
        [Inject] IAdvisorsService _AdvisorListsService { get; set; } = null!;
        [Inject] IToDoTasksService _toDoTasksService { get; set; } = null!;
        [Inject] IPostApplicationDocumentService _postApplicationDocumentService { get; set; } = null!;
        [Inject] IProcessStateService _processStateService { get; set; } = null!;
        [Inject] ISignatureService _signatureService { get; set; } = null!;
        [Inject] private IGraduationLetterGeneration _graduationLetterService { get; set; } = null!;
        [Inject] private IStudentLetterGeneration _letterService { get; set; } = null!;
        [Inject] private IGradingPeriodService _gradingPeriodService { get; set; } = null!;
        [Inject] private IStudentEarnedDegreesService _studentEarnedDegreesService { get; set; } = null!;

        /// <summary>
        /// Export settings as a static fragment, with the same fixed file name and all-pages export
        /// as the GridExport fragment in BuildHoldGrid. It uses no instance state, which is what
        /// allows it to be static and shared.
        /// </summary>
        private static readonly RenderFragment _excelExportTemplate = builder =>
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddComponentParameter(1, "FileName", "studentfirst-studentsearch-export");
            builder.AddComponentParameter(2, "AllPages", true);
            builder.CloseComponent();
        };
    }
}
