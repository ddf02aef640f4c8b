using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared;
using Microsoft.AspNetCore.Components;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace WelreVio.Sis.Academics.Components.Holds
{    
    public partial class HoldList : ComponentBase
    {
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
            var cnetworkTask = _httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/VisaStatuses?activeOnly=false");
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

            // Every request above is started before this await, so they run concurrently. The
            // continuation runs whether or not they succeed. A failed request throws when its
            // Result is read below, and because the continuation is awaited, the exception reaches
            // the caller and the remaining assignments are skipped.
            await Task.WhenAll(
                campusesTask, statusesTask, programsTask, sapstatusesTask, termsTask,
                holdReasonsTask, cnetworkTask, catalogTask, sexListTask,
                citizenshipListTask, nationalityListTask,
                academicStandingStatusesTask, catalogTask, countriesTask, degreesTask, gradeLevelsTask, shiftsTask, advisorsTask
            ).ContinueWith(_antecendent =>
            {
                // Each list is sorted by Name for display.
                _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
                _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
                _programs = programsTask.Result.OrderBy(o => o.Name).ToList();
                _sapstatuses = sapstatusesTask.Result.OrderBy(o => o.Name).ToList();
                _academicStandingStatuses = academicStandingStatusesTask.Result.OrderBy(o => o.Name).ToList();
                _terms = termsTask.Result.OrderBy(o => o.Name).ToList();
                _holdReasons = holdReasonsTask.Result.OrderBy(o => o.Name).ToList();
                // Catalogs, countries, degrees and grade levels are copied into ReferenceItemModel
                // with only Id, Name and Code, so they share a type with the reference lists.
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
                // Shifts and advisors are projected the same way into SelectOptionModel.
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
        /// Returns the column's current filter values as strings, skipping descriptors whose value
        /// is null. With no descriptors the list is empty.
        /// </summary>
        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            List<string> selectedFilterValues = new();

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

        private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
        {
            CompositeFilterDescriptor filter = context.FilterDescriptor;
            // Or makes a row match any one of the selected values rather than all of them.
            filter.LogicalOperator = FilterCompositionLogicalOperator.Or;

            string filterMember = entityName;

            var filterCount = filter.FilterDescriptors.Count();
            for (int i = 0; i < filterCount; i++)
            {
                // The count is captured first and index 0 is removed on each pass. This empties
                // the collection without enumerating it while it changes.
                filter.FilterDescriptors.Remove(filter.FilterDescriptors.ElementAt(0));
            }

            // Each selected value becomes a string equality test on entityName. An empty list
            // leaves the composite with no descriptors.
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

        private void RefreshGrid()
        {
            _resultsGridRef.Rebind();
        }

        private async Task ReadDataItems(GridReadEventArgs args)
        {
            // A newer read cancels the request still in flight for the previous one, and that
            // earlier call's post then ends with an OperationCanceledException.
            if (cts != null)
            {
                cts.Cancel();
            }

            cts = new CancellationTokenSource();
            // This runs before the post, so any change it makes to args.Request is what gets sent.
            SetupSearchFields(args);

            HttpClient _client = _httpClientFactory.CreateClient("AcademicsAPI");
            var searchApiResult = await _client.PostAsJsonAsync("Holds/Query", args.Request, cts.Token);

            // This is recorded whatever the response status is.
            _lastSearchRequest = args.Request;
            // Only a 200 response sets Data and Total. Any other status leaves args as it was.
            if (searchApiResult.StatusCode == HttpStatusCode.OK)
            {
                DataEnvelope<HoldGridModel>? data = await searchApiResult.Content.ReadFromJsonAsync<DataEnvelope<HoldGridModel>>();
                // When the request has groups, the result is read from GroupedData and turned into
                // group objects. Otherwise the flat page is used.
                if (args.Request.Groups.Count > 0)
                {
                    var groups = GroupDataHelpers.DeserializeGroups<HoldGridModel>(data.GroupedData);
                    args.Data = groups.Cast<object>().ToList();
                }
                else
                {
                    args.Data = data.CurrentPageData.Cast<object>().ToList();
                }
                args.Total = data.TotalItemCount;
                gridTotalRows = args.Total;
            }

            cts = null;

            // Charts reload after the grid data, and only while they are shown.
            if (ViewCharts)
            {
                await ReloadChartData();
            }
        }
    }
}
