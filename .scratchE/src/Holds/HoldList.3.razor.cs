using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Lms;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using WelreVio.Web.Shared.Common.ChartDisplay;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Models.Academics;

namespace WelreVio.Sis.Academics.Components.Holds;


[Route("/main/studentholdslist")]
public partial class HoldList : ComponentBase
{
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

    [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] IHttpClientFactory _httpClientFactory { get; set; }

    [Parameter] public string SaveViewId { get; set; } = string.Empty;
    [Parameter] public string Area { get; set; } = string.Empty;

    [Parameter] public string Origin { get; set; } = string.Empty;

    public List<HoldGridModel> gridSelectedItems { get; set; } = new List<HoldGridModel>();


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

    private int pageSize { get; set; } = 15;

    /// <summary>
    /// Only StudentIdentifier is a declared search field; Name and FirstName are added per request
    /// in SetupSearchFields.
    /// </summary>
    private string[] searchFields = { "StudentIdentifier" };

    private List<ChartModelData> _chartData { get; set; } = new List<ChartModelData>();
    private void SetupSearchFields(GridReadEventArgs args)
    {  //Here I set Name and FirstName fields to take the same value of search filter so the grid can be filtered by the 3 fields.
        // With no filters in the request there is nothing to extend, and the grid state is not
        // read.
        if (args.Request.Filters.Any())
        {
            var f = _resultsGridRef.GetState().SearchFilter as CompositeFilterDescriptor;
            // The search box only drives the grid's own search filter; when its first descriptor
            // holds non-empty text, that same text is copied onto Name and FirstName so one entry
            // matches all three fields.
            if (((FilterDescriptor)f.FilterDescriptors[0])?.Value?.ToString() is string textToSearch and not null and not "")
            {
                foreach (var item in args.Request.Filters)
                {
                    // Plain FilterDescriptor items (column filters) are skipped; only composites
                    // whose first value equals the search text are treated as the search group.
                    if (item is CompositeFilterDescriptor currentItem)
                        if (((FilterDescriptor)currentItem.FilterDescriptors[0])?.Value?.ToString() is string currentFilter and not null and not "")
                            if (textToSearch == currentFilter)
                            {
                                // Adding to the existing composite keeps the new descriptors
                                // inside the search group, so they combine with StudentIdentifier
                                // under that group's logic rather than being ANDed with the column
                                // filters.
                                currentItem.FilterDescriptors.Add(new FilterDescriptor { Member = "Name", MemberType = typeof(string), Value = textToSearch, Operator = FilterOperator.IsContainedIn });
                                currentItem.FilterDescriptors.Add(new FilterDescriptor { Member = "FirstName", MemberType = typeof(string), Value = textToSearch, Operator = FilterOperator.IsContainedIn });
                                // Returns after the first matching composite so the extra
                                // descriptors are added to one group only; a second match would
                                // get duplicates.
                                return;
                            }
                }
            }
        }
    }
    private void OnResultsGridStateChangedHandler(GridStateEventArgs<HoldGridModel> args)
    {
        // Any change to the filters clears the selection, so the toolbar never acts on rows the
        // new filter may hide.
        if (args.PropertyName == nameof(args.State.FilterDescriptors))
        {
            gridSelectedItems = new List<HoldGridModel>();
        }
    }

    private void HandleCancelSearchClick()
    {
        // After cancelling, the source is dropped; calling this again before a new one is assigned
        // would dereference null.
        cts.Cancel();
        cts = null;
    }

    public void OnSelect(IEnumerable<HoldGridModel> list)
    {
        // The incoming sequence is copied into a new list so later changes to the grid's
        // collection do not alter the selection passed to the toolbar.
        var scheduleToChange = list.ToArray();
        gridSelectedItems = scheduleToChange.ToList();
    }
}
