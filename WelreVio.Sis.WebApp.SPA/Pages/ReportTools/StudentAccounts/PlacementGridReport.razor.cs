/*
 * Backs a Blazor page that shows placement query results in a Telerik grid whose data is fetched
 * server-side. The grid's read event posts its DataSourceRequest to a career services API and gets
 * back either a page of rows or serialized groups, plus a total count. On initialization, salary
 * types come from a local list while campuses, statuses, programs and advisors load concurrently
 * over HTTP. Grid state initialization sets the default grouping, and a filter menu template
 * rebuilds a composite OR filter from the chosen values. After an Excel export, the workbook is
 * reopened, headed and styled, then written back to the export stream.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices.StaticLists;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Collections;
using System.Net;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid.GridExcelExport;
using Telerik.Blazor.Components.Grid.Models.TableState;
using Telerik.Blazor.Components.Grid.Reorder.ColumnBounded;
using Telerik.Blazor.Components.Grid.State;
using Telerik.Blazor.Components.Grid.Toolbar;
using Telerik.Blazor.Components.Grid.Toolbar.ComplexCommandButton;
using Telerik.Blazor.Components.Grid.Toolbar.SearchBox;
using Telerik.Blazor.Components.Grid.Toolbar.SearchBox.CustomizableSearch;
using Telerik.Blazor.Components.Grid.Toolbar.SearchBox.FieldsSelectionMenu;
using Telerik.Blazor.GridState;
using Telerik.Blazor.Model.Grid;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx;
using Telerik.Windows.Documents.Spreadsheet.Model;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts;

[Microsoft.AspNetCore.Components.Layout(typeof(ReportLayout))]
[Microsoft.AspNetCore.Components.Route("/reportingtools/reports")]
public partial class PlacementGridReport
{
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    private List<PlacementQueryResponseModel> reportData { get; set; } = new List<PlacementQueryResponseModel>();

    TelerikGrid<PlacementQueryResponseModel> reportGrid { get; set; }

    /// <summary>
    /// Reset to an empty list whenever the grid's filter descriptors change.
    /// </summary>
    IEnumerable<PlacementQueryResponseModel> gridSelectedItems { get; set; } = new List<PlacementQueryResponseModel>();

    private bool _pageable { get; set; } = true;
    private int _pageSize { get; set; } = 15;

    [Inject]
    IAdvisorsService _advisorService { get; set; }

    [Inject]
    IJSRuntime jsRuntime { get; set; }

    [Inject]
    NavigationManager navigationManager { get; set; }
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [Inject]
    ICareerServicesConstantsLists _lists { get; set; }

    [Inject]
    IUserProfileService _userProfileService { get; set; }

    [Inject]
    IPlacementReportsService _service { get; set; }

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    /// <summary>
    /// Assigned once the query post completes, even when the response status is not OK.
    /// </summary>
    private DataSourceRequest _lastSearchRequest { get; set; }
    /// <summary>
    /// Holds the total item count from the most recent OK response.
    /// </summary>
    private int gridTotalRows { get; set; }
    /// <summary>
    /// The label text doubles as the toggle state, because HandleFiltersClick compares against the
    /// literal "Show Filters".
    /// </summary>
    private string toggleFilterText { get; set; } = "Show Filters";

    private List<SelectOptionModel> _salaryTypes { get; set; } = new List<SelectOptionModel>();
    private List<SelectOptionModel> _advisors { get; set; } = new List<SelectOptionModel>();
    private List<SelectOptionModel> _campuses { get; set; } = new List<SelectOptionModel>();
    private List<SelectOptionModel> _programs { get; set; } = new List<SelectOptionModel>();
    private List<SelectOptionModel> _statuses { get; set; } = new List<SelectOptionModel>();

    private GridFilterMode gridFilterMode { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Read synchronously from the injected lists before the HTTP lookups start.
        _salaryTypes = _lists.GetFrequencyTypesList().OrderBy(x => x.Name).ToList();
        await InitializeLists();
    }

    public async Task InitializeLists()
    {

        // The client is disposed when the method returns, which happens only after every request
        // has been awaited.
        using var client = _httpClientFactory.CreateClient("AcademicsAPI");
        

        Task<SelectOptionModel[]> campusesTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Campuses?activeOnly=false");
        Task<SelectOptionModel[]> statusesTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Statuses?activeOnly=false");
        Task<SelectOptionModel[]> programsTask = client.GetFromJsonAsync<SelectOptionModel[]>($"ReferenceTypes/Programs?activeOnly=false");
        Task<List<AdvisorListModel>> advisorsTask = _advisorService.GetListAsync();
        // The continuation runs even if a lookup faults. Reading a faulted task's Result then
        // throws, so lists assigned earlier in the continuation keep their new values, later ones
        // stay empty, and the awaited task faults.
        await Task.WhenAll(campusesTask, statusesTask, programsTask, advisorsTask)
                .ContinueWith(_ =>
                {
                    _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
                    _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();

                    _programs = programsTask.Result.OrderBy(o => o.Name).ToList();

                    // Advisors are sorted by name first, then projected into the same option shape
                    // as the other lists.
                    _advisors = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
                });
    }


    private void HandleFiltersClick()
    {
        // On the first click the text becomes "Hide Filters" and the mode becomes FilterMenu. A
        // second click restores "Show Filters" and None.
        toggleFilterText = toggleFilterText == "Show Filters" ? "Hide Filters" : "Show Filters";
        gridFilterMode = toggleFilterText == "Show Filters" ? GridFilterMode.None : GridFilterMode.FilterMenu;
    }

    private void HandleRefreshClick()
    {
        RefreshGrid();
    }

    private void RefreshGrid()
    {
        // Rebind makes the grid raise its read event again, which runs ReadDataItems with the
        // current request.
        reportGrid.Rebind();
    }

    /// <summary>
    /// Holds the cancellation source of the read currently in flight, so a newer read can cancel
    /// it.
    /// </summary>
    CancellationTokenSource cts;
    

    private async Task ReadDataItems(GridReadEventArgs args)
    {
        // Cancelling the earlier post makes that call return early through the catch below, so its
        // args are never filled.
        if (cts is not null)
        {
            cts.Cancel();
        }

        cts = new CancellationTokenSource();

        var client = _httpClientFactory.CreateClient("CareerServicesAPI");
        HttpResponseMessage response;
        try
        {
            response = await client.PostAsJsonAsync($"Reports/Query", args.Request, cts.Token);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        // Only reached when the post was neither cancelled nor failed.
        _lastSearchRequest = args.Request;

        if (response.StatusCode == HttpStatusCode.OK)
        {
            var dataResult = await response.Content.ReadFromJsonAsync<DataEnvelope<PlacementQueryResponseModel>>();

            // When the request has groups, the server fills GroupedData rather than
            // CurrentPageData. DeserializeGroups turns it into AggregateFunctionsGroup objects the
            // grid can render.
            if (args.Request.Groups.Count > 0)
            {
                List<AggregateFunctionsGroup> list = dataResult.GroupedData.DeserializeGroups<PlacementQueryResponseModel>();

                args.Data = list.Cast<object>().ToList();
            }
            else
            {
                args.Data = dataResult.CurrentPageData.Cast<object>().ToList();
            }

            args.Total = dataResult.TotalItemCount;
            gridTotalRows = args.Total;
        }

        cts = null;

        reportGrid.GetState();
    }

    /// <summary>
    /// Reads the search text from the first descriptor of the grid's search filter. It finds the
    /// first request filter whose first descriptor has the same value and adds a FullName Contains
    /// descriptor to it, so the search also matches full names. Every request filter is cast to
    /// CompositeFilterDescriptor, so a plain descriptor in the list throws.
    /// </summary>
    private void SetupSearchFields(GridReadEventArgs args)
    {
        if (args.Request.Filters.Any())
        {
            var searchFilter = (CompositeFilterDescriptor)reportGrid.GetState().SearchFilter;
            FilterDescriptor filterNameAndEmail = (searchFilter?.FilterDescriptors[0] as FilterDescriptor);
            string search = filterNameAndEmail?.Value?.ToString();
            if (string.IsNullOrEmpty(search) == false)
            {
                foreach (var filter in args.Request.Filters)
                {
                    CompositeFilterDescriptor command = (CompositeFilterDescriptor)filter;
                    string searchValue = ((command.FilterDescriptors[0] as FilterDescriptor).Value).ToString();
                    if(search == searchValue)
                    {
                        command.FilterDescriptors.Add(new FilterDescriptor
                        {
                            Member = "FullName",
                            MemberType = typeof(string),
                            Value = search,
                            Operator = FilterOperator.Contains
                        });
                        // Only the first matching composite gets the FullName descriptor.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only filter changes clear the selection; paging, sorting and grouping leave it as is.
    /// </summary>
    private void OnResultsGridStateChangedHandler(GridStateEventArgs<PlacementQueryResponseModel> args)
    {
        if (args.PropertyName == "FilterDescriptors")
        {
            gridSelectedItems = new List<PlacementQueryResponseModel>();
        }
    }

    private async Task HandleGraduateNameClick(PlacementQueryResponseModel item)
    {
        if (item != null)
        {
            string url = $"/students/{item.StudentId}/summary";
            // Calls the browser's window.open with "_blank", opening the student summary in a new
            // tab.
            await jsRuntime.InvokeVoidAsync("open", url, "_blank");
        }
    }

    private async Task HandleEmployerNameClick(PlacementQueryResponseModel item)
    {
        if (item != null)
        {
            // Has no leading slash, so the browser resolves it against the document's base URI.
            string url = $"careerservices/employers/{item.EmployerId}";
            await jsRuntime.InvokeVoidAsync("open", url, "_blank");
        }
    }

    private void HandleCloseClick()
    {
        // Client-side navigation without forcing a reload, adding a history entry rather than
        // replacing the current one.
        navigationManager.NavigateTo("/", false, false);
    }

    private async Task HandleExcelExport(GridAfterExcelExportEventArgs args)
    {
        notifier.ShowInfo("Formatting Document for Export");

        // Pauses half a second after the info notice, before the synchronous workbook processing
        // begins.
        await Task.Delay(500);

        using (MemoryStream sourceStream = new MemoryStream(args.Stream.ToArray()))
        {
            XlsxFormatProvider formatProvider = new XlsxFormatProvider();
            using (Workbook workbook = formatProvider.Import(sourceStream))
            {
                using (Worksheet worksheet = workbook.Worksheets[0])
                {
                    // Inserting five rows at the top pushes the exported header row from row 0 to
                    // row 5. That is why the fill below targets row 5, columns 0 to 14.
                    worksheet.Rows.Insert(0, 5);

                    worksheet.Cells[0, 0].SetValue("Placements Report");


                    var boldStyle = workbook.Styles.Add("boldstyle");
                    boldStyle.IsBold = true;
                    // Bolds columns 0 to 4 of row 3, which is one of the newly inserted rows.
                    worksheet.Cells[3, 0, 3, 4].SetStyleName("boldstyle");


                    var cellSelection = worksheet.Cells[5, 0, 5, 14];
                    var fill = new Telerik.Windows.Documents.Spreadsheet.Model.PatternFill(
                    Telerik.Windows.Documents.Spreadsheet.Model.PatternType.Solid,
                    Telerik.Documents.Media.Color.FromArgb(248, 248, 248, 88),
                    Telerik.Documents.Media.Colors.Transparent);
                    cellSelection.SetFill(fill);

                    // Fits the widths of the same fifteen columns that receive the header fill.
                    worksheet.Columns[0, 14].AutoFitWidth();



                    using (MemoryStream destinationStream = new MemoryStream())
                    {
                        formatProvider.Export(workbook, destinationStream);
                        // The bytes are copied into a fresh stream because destinationStream is
                        // disposed when this using block ends.
                        args.Stream = new MemoryStream(destinationStream.ToArray());

                        notifier.ShowSuccess("Export complete");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the initial grouping, nested in order: full name first, then the placement flag inside
    /// it, then the exam flag innermost.
    /// </summary>
    private void HandleGridStateInit(GridStateEventArgs<PlacementQueryResponseModel> args)
    {
        GridState<PlacementQueryResponseModel> state = args.GridState;

        state.GroupDescriptors = new List<GroupDescriptor>
                    {
                        new GroupDescriptor() { Member = "FullName", MemberType = typeof(string) },
                        new GroupDescriptor() { Member = "IsPlacement", MemberType = typeof(bool) },
                        new GroupDescriptor() { Member = "IsExam", MemberType = typeof(bool) },
                    };

        args.GridState = state;
    }

    #region filter dropdown

    /// <summary>
    /// Collects the string form of each child descriptor's value, skipping nulls, so the filter
    /// menu can show which values are already selected.
    /// </summary>
    private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
    {
        var currentContextValues = new List<string>();

        var filterDescriptors = context.FilterDescriptor.FilterDescriptors.ToList();

        foreach (FilterDescriptor descriptor in filterDescriptors)
        {
            if (descriptor.Value != null)
            {
                currentContextValues.Add(descriptor.Value.ToString());
            }
        }

        return currentContextValues;
    }

    /// <summary>
    /// Rebuilds the context's composite filter from the selected values, joined with OR. For
    /// example, values ["A", "B"] with entityName "Campus" give Campus == "A" OR Campus == "B". An
    /// empty list leaves the composite with no children.
    /// </summary>
    void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
    {
        var filterDescriptor = context.FilterDescriptor;
        filterDescriptor.LogicalOperator = FilterCompositionLogicalOperator.Or;
        string modelProperty = entityName;
        // The count is taken up front and the first element is removed each pass, so the loop
        // empties the collection without indexing past its changing end.
        int descriptorsCount = filterDescriptor.FilterDescriptors.Count();
        for (int i = 0; i < descriptorsCount; i++)
        {
            filterDescriptor.FilterDescriptors.Remove(filterDescriptor.FilterDescriptors.ElementAt(0));
        }

        // This check runs after the old descriptors are removed, so a null entity name leaves the
        // filter emptied and only shows the error.
        if (modelProperty == null)
        {
            notifier.ShowError("Reopen filter menu");
            return;
        }

        foreach (var value in listValues)
        {
            // Each value is compared as a string with IsEqualTo, whatever the member's real type.
            filterDescriptor.FilterDescriptors.Add(new FilterDescriptor()
            {
                Member = modelProperty,
                Operator = FilterOperator.IsEqualTo,
                Value = value,
                MemberType = typeof(string)
            });
        }
    }
    #endregion


}
