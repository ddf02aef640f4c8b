/*
 * A routed Blazor report page shows attendance records in a Telerik grid whose rows are fetched
 * from the server on each grid read. On initialization it loads the dropdown option lists in
 * parallel: campuses, statuses, programs, terms and courses come over HTTP, shifts and advisors
 * come from injected services, and attendance options come from constant lists. Each grid read
 * posts the grid's request to a query endpoint and cancels any read still pending through the
 * shared cts field. The response fills the grid with either grouped or flat page data. The
 * filter-menu helpers turn a multi-select list of strings into OR-combined equality filters, and
 * turn those filters back into strings.
 */
using System.Net;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Extensions;
using Telerik.DataSource;
using IFilterDescriptor = Telerik.DataSource.IFilterDescriptor;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics
{
    using Shared = WelreVio.Sis.WebApp.Shared;
    [Route("/reportingtools/attendance")]
    [Layout(typeof(ReportLayout))]
    public partial class AttendanceGridReport
    {
        /// <summary>
        /// Holds the token source of the grid read in progress and is null when no read is pending.
        /// ReadDataItems replaces it and HandleCancelSearchClick cancels it.
        /// </summary>
        private CancellationTokenSource cts = null;
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private IAdvisorsService _advisorService { get; set; }
        [Inject] private IShiftsService _shiftService { get; set; }
        [Inject] private IProgramsService _programService { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [CascadingParameter]
        bool isReadonly { get; set; }

        #region Fields

        /// <summary>
        /// The initial page size matches the first entry of _gridPageSizes.
        /// </summary>
        private int pageSize { get; set; } = 15;
        private TelerikGrid<AttendanceQueryModel> _resultsGridRef { get; set; }

        /// <summary>
        /// The null entry is Telerik's choice for showing all rows on one page.
        /// </summary>
        private List<int?> _gridPageSizes = new List<int?>
                                                {15, 30, 50, 100, null};


        /// <summary>
        /// Mirrors the total item count of the last successful read, so the page can show it
        /// outside the grid.
        /// </summary>
        private int gridTotalRows { get; set; }

        private GridSettingsComponent<AttendanceQueryModel> _resultsGridSettings { get; set; }


        [Inject]
        private IAcademicsConstantLists _lists { get; set; }

        private string[] searchFields = new string[]
                                          {
                                              "StudentIdentifier",
                                              "FullName",
                                              "CourseName",
                                              "ProgramName",
                                              "CourseSection"
                                          };

        private IEnumerable<AttendanceQueryModel> gridSelectedItems { get; set; } =
            new List<AttendanceQueryModel>();

        private List<SelectOptionModel> _programs { get; set; } = new();
        private List<SelectOptionModel> _campuses { get; set; } = new();
        private List<SelectOptionModel> _statuses { get; set; } = new();

        private List<SelectOptionModel> _terms { get; set; } = new();

        private List<SelectOptionModel> _courses { get; set; } = new();
        private List<SelectOptionModel> _shifts { get; set; } = new();

        private List<SelectOptionModel> _attendanceOptions { get; set; } = new();

        private List<SelectOptionModel> _advisors { get; set; } = new();

        #endregion

        protected override async Task OnInitializedAsync()
        {
            await RefreshLists();
        }

        /// <summary>
        /// This is the inverse of HandleSelectFilterValueChanged: it reads each child descriptor's
        /// value back as a string so the filter menu shows the current selection. Descriptors with
        /// a null value are skipped.
        /// </summary>
        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            List<string> selectedLabelIds = new List<string>();

            // ToList takes a snapshot of the child descriptors before they are iterated.
            foreach (FilterDescriptor filter in
                context.FilterDescriptor.FilterDescriptors.ToList())
            {
                if (filter.Value != null)
                {
                    selectedLabelIds.Add(filter.Value.ToString());
                }
            }

            return selectedLabelIds;
        }

        /// <summary>
        /// Replaces every child filter with one IsEqualTo filter per selected string and joins them
        /// with Or. For example, ["A","B"] for "ProgramName" becomes ProgramName == "A" OR
        /// ProgramName == "B". An empty list leaves the composite with no children.
        /// </summary>
        private void HandleSelectFilterValueChanged(List<string> listValues,
                                                    FilterMenuTemplateContext context, string entityName)
        {
            CompositeFilterDescriptor compositeFilterDescriptor = context.FilterDescriptor;

            // Setting the composition logic is optional
            compositeFilterDescriptor.LogicalOperator = FilterCompositionLogicalOperator.Or;

            string memberName = entityName;
            // The count is captured first because the collection shrinks on each removal; removing
            // element 0 that many times empties it.
            int count = compositeFilterDescriptor.FilterDescriptors.Count();

            // Clear existing filters
            for (int i = 0; i < count; i++)
            {
                compositeFilterDescriptor.FilterDescriptors
                                         .Remove(
                                                 compositeFilterDescriptor
                                                    .FilterDescriptors
                                                    .ElementAt(0));
            }

            // Add new filters based on selected items
            foreach (string value in listValues)
            {
                // MemberType is set to string because the selected values arrive as strings.
                compositeFilterDescriptor.FilterDescriptors
                                         .Add(new FilterDescriptor
                                                  {
                                                      Member = memberName,
                                                      Operator = FilterOperator.IsEqualTo,
                                                      Value = value,
                                                      MemberType = typeof(string)
                                                  });
            }
        }
        /// <summary>
        /// The grid's read handler. It posts the Telerik DataSourceRequest (paging, sorting,
        /// filtering, grouping) and assigns the returned page and total to args.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            // Cancels the previous request so a slower earlier response cannot overwrite the rows
            // of a newer one.
            if (cts != null)
            {
                cts.Cancel();
            }
            cts = new CancellationTokenSource();
            // A local copy lets the catch block tell whether cts still belongs to this call or has
            // been replaced by a newer read.
            CancellationTokenSource currentCts = cts;
            HttpClient httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
            HttpResponseMessage response;
            try
            {
                response =
                    await httpClient
                         .PostAsJsonAsync("ReportingTools/Attendance/Query",
                                          args.Request, currentCts.Token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled read leaves the grid data as it was.
                if (cts == currentCts)
                {
                    cts = null;
                }
                return;
            }

            // Only an OK response fills args; any other status leaves the grid data unset.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                DataEnvelope<AttendanceQueryModel> queryResult =
                    await response
                         .Content.ReadFromJsonAsync<DataEnvelope<AttendanceQueryModel>>();

                // When the request groups rows, the server returns GroupedData, which is
                // deserialized into AggregateFunctionsGroup items instead of flat rows.
                if (args.Request.Groups.Count > 0)
                {
                    List<AggregateFunctionsGroup> data =
                        GroupDataHelpers
                           .DeserializeGroups<AttendanceQueryModel>(queryResult.GroupedData);

                     args.Data = data.Cast<object>().ToList();
                }
                else
                {
                    args.Data = queryResult.CurrentPageData.Cast<object>().ToList();
                }
                
                // TotalItemCount counts the items across all pages, so the pager can compute its
                // page count.
                args.Total = queryResult.TotalItemCount;
                gridTotalRows = args.Total;
            }
            cts = null;
        }

        /// <summary>
        /// Rebind makes the grid raise its read event again, which runs ReadDataItems with the
        /// current grid state.
        /// </summary>
        private void RefreshGrid()
        {
            _resultsGridRef.Rebind();
        }

        /// <summary>
        /// Cancelling the token makes the pending PostAsJsonAsync in ReadDataItems throw
        /// OperationCanceledException, so that read returns without changing the grid.
        /// </summary>
        private void HandleCancelSearchClick()
        {
            cts.Cancel();
            cts = null;
        }

        /// <summary>
        /// Starts all seven requests before awaiting any of them, so they run concurrently and the
        /// page waits only as long as the slowest.
        /// </summary>
        private async Task RefreshLists()
        {
            // Attendance options come from the injected constant lists and need no request.
            _attendanceOptions = _lists.GetAttendanceOptionsList();
            
            using HttpClient client =
                _httpClientFactory.CreateClient("AcademicsAPI");

            // activeOnly=false asks for inactive reference entries too.
            Task<SelectOptionModel[]> campusesTask =
                client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Campuses?activeOnly=false");
            Task<SelectOptionModel[]> statusesTask =
                client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Statuses?activeOnly=false");
            Task<SelectOptionModel[]> programsTask =
                client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Programs?activeOnly=false");
            Task<SelectOptionModel[]> termsTask =
                client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Terms?activeOnly=false");
            Task<SelectOptionModel[]> coursesTask =
                client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Courses?activeOnly=false");

            Task<List<Shared.Models.Academics.ShiftModel>> shiftsTask =
                _shiftService.GetListAsync(false);
            Task<List<Shared.Models.FinancialAid.AdvisorListModel>> advisorsTask =
                _advisorService.GetListAsync(false);

            // The continuation runs after every task has finished, so reading .Result inside it
            // does not block.
            await Task.WhenAll(programsTask, campusesTask,
                               statusesTask, termsTask,coursesTask,
                               shiftsTask, advisorsTask).ContinueWith(_antecedent =>
            {
                // Each list is sorted by Name for display.
                _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
                _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
                _programs = programsTask.Result.OrderBy(o => o.Name).ToList();
                _terms = termsTask.Result.OrderBy(o => o.Name).ToList();
                // Shifts and advisors are mapped into SelectOptionModel with Id, Name and Code, so
                // every dropdown binds to the same type.
                _shifts =
                    shiftsTask
                       .Result.OrderBy(o => o.Name)
                       .Select(s =>
                                   new SelectOptionModel
                                       {
                                           Id = s.Id, Name = s.Name, Code = s.Code
                                       }).ToList();
                _courses = coursesTask.Result.OrderBy(o => o.Name).ToList();
                _advisors =
                    advisorsTask
                       .Result.OrderBy(o => o.Name)
                       .Select(s =>
                                   new SelectOptionModel
                                       {
                                           Id = s.Id, Name = s.Name, Code = s.Code
                                       }).ToList();
            });
        }

        /// <summary>
        /// Applies the default saved view from the grid settings component when the grid first
        /// initializes its state.
        /// </summary>
        private async Task HandleGridStateInit(GridStateEventArgs<AttendanceQueryModel> args)
        {
            await _resultsGridSettings.OpenDefaultView(args);
        }
        
        /// <summary>
        /// Opens the student's summary in a new browser tab through JavaScript window.open. For
        /// example, StudentId 42 gives "/students/42/summary".
        /// </summary>
        private async Task HandleDetailItemEditClick(AttendanceQueryModel item)
        {
            string url = $"/students/{item.StudentId}/summary";
            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }
    }
}
