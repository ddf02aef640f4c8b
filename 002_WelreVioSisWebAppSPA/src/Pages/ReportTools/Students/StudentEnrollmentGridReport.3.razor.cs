using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Common.ChartDisplay;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Grid.State;
using Telerik.DataSource;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Students
{
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/students")]
    public partial class StudentEnrollmentGridReport
    {
        [Inject] IAcademicsConstantLists _lists { get; set; } = default!;
        [Inject] IAdvisorsService _advisorService { get; set; } = default!;
        [Inject] IShiftsService _shiftService { get; set; } = default!;
        [Inject] ICountriesService _countriesService { get; set; } = default!;
        [Inject] IGradeLevelsService _gradeLevelService { get; set; } = default!;
        [Inject] IDegreesService _degreeService { get; set; } = default!;
        [Inject] ILeadSourcesService _leadSourceService { get; set; } = default!;
        [Inject] ISponsorsService _sponsorService { get; set; } = default!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
        [Inject] ICatalogsService _catalogService { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject] NavigationManager _navigationManager { get; set; } = default!;
        [Inject] IHttpClientFactory _httpClientFactory { get; set; } = default!;

        public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; } = default!;

        private List<ReferenceItemModel> _campuses { get; set; } = [];
        private List<ReferenceItemModel> _programs { get; set; } = [];
        private List<ReferenceItemModel> _statuses { get; set; } = [];
        private List<ReferenceItemModel> _terms { get; set; } = [];
        private List<ReferenceItemModel> _sapstatuses { get; set; } = [];
        private List<ReferenceItemModel> _visastatuses { get; set; } = [];
        private List<ReferenceItemModel> _catalogs { get; set; } = [];
        private List<SelectOptionModel> _maritalStatuses { get; set; } = [];
        private List<SelectOptionModel> _races { get; set; } = [];
        private List<SelectOptionModel> _ethnicities { get; set; } = [];
        private List<SelectOptionModel> _nationalities { get; set; } = [];
        private List<SelectOptionModel> _sexes { get; set; } = [];
        private List<SelectOptionModel> _citizenships { get; set; } = [];
        private List<ReferenceItemModel> _sponsors { get; set; } = [];
        private List<ReferenceItemModel> _leadSources { get; set; } = [];
        private List<ReferenceItemModel> _leadCategories { get; set; } = [];
        private List<ReferenceItemModel> _countries { get; set; } = [];
        private List<ReferenceItemModel> _degrees { get; set; } = [];
        private List<ReferenceItemModel> _gradeLevels { get; set; } = [];
        private List<ReferenceItemModel> _statusReasons { get; set; } = [];
        private List<ReferenceItemModel> _academicStandingStatuses { get; set; } = [];
        private List<SelectOptionModel> _shifts { get; set; } = [];
        private List<SelectOptionModel> _enrollmentLevels { get; set; } = [];
        private List<SelectOptionModel> _militaryTypes { get; set; } = [];
        private List<SelectOptionModel> _applicantTypes { get; set; } = [];
        private List<SelectOptionModel> _admissionTypes { get; set; } = [];
        private List<SelectOptionModel> _advisors { get; set; } = [];

        IEnumerable<StudentQueryResponseModel> gridSelectedItems { get; set; } = new List<StudentQueryResponseModel>();
        private DataSourceRequest _lastSearchRequest { get; set; } = default!;
        private TelerikGrid<StudentQueryResponseModel> _resultsGridRef = default!;
        private string[] searchFields = [nameof(StudentQueryResponseModel.StudentIdentifier)];
        private int gridTotalRows { get; set; }
        private int pageSize { get; set; } = 15;
        private List<ChartModelData> _chartData { get; set; } = [];
        private bool ViewCharts { get; set; }

        private CancellationTokenSource? cts;

        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            List<string> values = [];

            // Copied with ToList so the loop reads a snapshot of the descriptors. Entries whose
            // Value is null are skipped, so the multi-select shows only real selections.
            foreach (var item in context.FilterDescriptor.FilterDescriptors.ToList())
            {
                if (((FilterDescriptor)item)?.Value != null)
                {
                    values.Add(((FilterDescriptor)item)?.Value.ToString());
                }
            }

            return values;
        }

        private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
        {
            var filter = context.FilterDescriptor;
            // Selected values are joined with Or, so a row matches if its column equals any one of
            // them.
            filter.LogicalOperator = FilterCompositionLogicalOperator.Or;

            string field = entityName;
            var count = filter.FilterDescriptors.Count();
            // Removes from the front a fixed number of times, because the count is taken before
            // the collection shrinks; the old values are cleared before the new list is added.
            for (int i = 0; i < count; i++)
            {
                filter.FilterDescriptors.Remove(filter.FilterDescriptors.ElementAt(0));
            }

            // Checked after clearing, so a missing field leaves the column unfiltered and the user
            // is asked to reopen the menu.
            if (field == null)
            {
                notifier.ShowError("Reopen filter menu");
                return;
            }

            foreach (var value in listValues)
            {
                // An empty listValues leaves the descriptor with no children, which removes this
                // column filter.
                filter.FilterDescriptors.Add(
                    new FilterDescriptor()
                    {
                        Member = field,
                        Operator = FilterOperator.IsEqualTo,
                        Value = value,
                        MemberType = typeof(string)
                    });
            }
        }

        private void RefreshGrid()
        {
            // Rebind raises a new read, which goes through ReadDataItems and cancels any read
            // still running.
            _resultsGridRef.Rebind();
        }

        private async Task ReadDataItems(GridReadEventArgs args)
        {
            // Cancels the previous request so that a slower earlier response cannot overwrite the
            // data of a newer read.
            if (cts is not null)
            {
                cts.Cancel();
            }

            cts = new CancellationTokenSource();

            SetupSearchFields(args);
            var response = await _httpClientFactory.CreateClient("AcademicsAPI")
             .PostAsJsonAsync("ReportingTools/Students/Query", args.Request, cts.Token);

            // Kept after the post so that other actions on the page work from the filters, groups
            // and paging last sent to the server.
            _lastSearchRequest = args.Request;

            // Any status other than OK leaves args.Data and args.Total unset and gridTotalRows
            // unchanged.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var result = await response.Content.ReadFromJsonAsync<DataEnvelope<StudentQueryResponseModel>>();
                // With grouping the server returns GroupedData instead of CurrentPageData, so the
                // grid needs the deserialized groups rather than flat rows.
                if (args.Request.Groups.Count > 0)
                {
                    var jsonData = result.GroupedData;
                    var groups = GroupDataHelpers.DeserializeGroups<StudentQueryResponseModel>(jsonData);
                    args.Data = groups.Cast<object>().ToList();
                }
                else
                {
                    args.Data = result.CurrentPageData.Cast<object>().ToList();
                }

                args.Total = result.TotalItemCount;
                gridTotalRows = args.Total;
            }

            // Cleared once the read completes, whatever the status.
            cts = null;

            // Charts are reloaded only while shown, after the grid data, so they follow the same
            // search.
            if (ViewCharts)
            {
                await ReloadChartData();
            }
        }

        private void SetupSearchFields(GridReadEventArgs args)
        {
            if (args.Request.Filters.Any())
            {
                // Reads the keyword from the grid state rather than from args.Request, which holds
                // column filters and search together; a grid with no search filter leaves keyword
                // null and nothing is added.
                var searchTerm = ((CompositeFilterDescriptor?)_resultsGridRef.GetState().SearchFilter)?.FilterDescriptors[0] as FilterDescriptor;
                var keyword = searchTerm?.Value?.ToString();

                if (!string.IsNullOrEmpty(keyword))
                {
                    foreach (var filter in args.Request.Filters)
                    {
                        var filterDescriptor = filter as CompositeFilterDescriptor;

                        // The keyword search arrives as a composite whose first child is itself a
                        // composite holding the keyword first; matching its value against the
                        // search box picks out the search filter among the column filters.
                        var filterDescriptorValue = (((CompositeFilterDescriptor)filterDescriptor?.FilterDescriptors[0]!)?.FilterDescriptors[0] as FilterDescriptor)?.Value?.ToString();

                        if (keyword == filterDescriptorValue)
                        {
                            // The grid's search only covers searchFields, which holds
                            // StudentIdentifier alone, so Name and FirstName matches are appended
                            // to the same composite and the server sees them alongside the
                            // identifier match.
                            filterDescriptor?.FilterDescriptors.Add(new FilterDescriptor()
                            {
                                Member = nameof(StudentQueryResponseModel.Name),
                                MemberType = typeof(string),
                                Value = keyword,
                                Operator = FilterOperator.Contains
                            });

                            filterDescriptor?.FilterDescriptors.Add(new FilterDescriptor()
                            {
                                Member = nameof(StudentQueryResponseModel.FirstName),
                                MemberType = typeof(string),
                                Value = keyword,
                                Operator = FilterOperator.Contains
                            });

                            // Only the first composite whose value equals the keyword is extended;
                            // a column filter that happens to hold the same text would otherwise
                            // get name matches too.
                            break;
                        }
                    }
                }
            }
        }

        private void OnResultsGridStateChangedHandler(GridStateEventArgs<StudentQueryResponseModel> args)
        {
            // A filter change can drop selected rows out of the result, so the selection is
            // cleared rather than left pointing at rows no longer shown.
            if (args.PropertyName == "FilterDescriptors")
            {
                // Reset gridSelectedItems after filtering
                gridSelectedItems = new List<StudentQueryResponseModel>();
            }
        }

        private void HandleCancelSearchClick()
        {
            // cts is null whenever no read is in flight, so this handler is meant only for while a
            // search is running.
            cts.Cancel();
            cts = null;
        }
    }
}
