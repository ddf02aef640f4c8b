/*
 * Loads and saves one building for an edit page. On initialization it fetches campuses over the
 * "AcademicsAPI" HTTP client and features whose AppliesTo is "B" or "A". It also reads the user's
 * "Campus" preference, then either starts a blank building (id 0) or loads the building with its
 * features and rooms. Saving adds or updates the building, takes the new id from the response body
 * after an add, and then sends the feature list in a second call. Feature rows are edited in
 * memory under temporary negative ids, and two fields toggle a room details panel.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Extensions;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using System.Net;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.Facilities;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.Facilities.Components.Buildings;

public partial class BuildingDetails
{
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]
    private IUserProfileService _userProfileService { get; set; }
    [Inject]
    private IFeaturesService _featureService { get; set; }
    [Inject]
    private IBuildingsService _buildingService { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }
    [Parameter] public int institutionId { get; set; }
    // Building Id can be passed in via Route parameter
    [Parameter] public int id { get; set; } = -1;

    BuildingEditModel _entity = new ();
    
    /// <summary>
    /// -1 means no id was taken from the route, 0 means a new building and a positive value is an
    /// existing one; after a successful add it holds the id returned by the server.
    /// </summary>
    int _buildingId = -1;   
    List<ReferenceItemModel> _campusesData = new List<ReferenceItemModel>();
    List<FeatureModel> _featuresData = new List<FeatureModel>();
    List<BuildingFeatureModel> _buildingFeatures = new List<BuildingFeatureModel>();
    List<BuildingRoomModel> _buildingRooms = new List<BuildingRoomModel>();
    TelerikForm _form { get; set; } = new TelerikForm();
    int pageSize { get; set; } = 15;
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] bool isReadonly { get; set; }
    int _defaultCampusId { get; set; }

    private List<int?> _gridPageSizes => new List<int?> { 15, 30, 50, 100, null };

    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }
    private bool _showRoomDetails { get; set; }
    private int _selectedRoomId { get; set; }
    protected override void OnInitialized()
    {
        // The route id is copied only while _buildingId still holds -1, so an id already set is
        // never overwritten; without a route id the value stays -1 and the else branch below loads
        // with -1.
        if (id != -1 && _buildingId == -1)
        {
            _buildingId = id;
        }
    }
    bool pageable { get; set; }
    protected override async Task OnInitializedAsync()
    {
        // Get Campuses for Campus Dropdown
        HttpClient httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
        try
        {
            var results = await httpClient.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Campuses");
            // Campuses are sorted by Name before they are bound.
            _campusesData = results.OrderBy(o => o.Name).ToList();
            // End Campuses

            // Building Features for Building Features Multi-Select
            var availableFeatures = await _featureService.GetListAsync();
            // Only get the Building Features from the the Feature Service
            _featuresData = availableFeatures.Where(w => w.AppliesTo == "B" || w.AppliesTo == "A").ToList();
            // End Building Features

            // Get the Default Campus Preference
            UserPreferenceItem defaultCampusIdPref = await _userProfileService.GetPreferenceAsync("Campus", "0");
            if (defaultCampusIdPref is not null)
            {
                // A preference without an integer value yields 0, and so does a missing
                // preference, because _defaultCampusId keeps its default.
                _defaultCampusId = defaultCampusIdPref.GetIntValue().GetValueOrDefault();
            }
            // Get the building by Parameter Id
            // If 0 then it is New/Add
            // We use a magic number as authoritative new Building switch
            if (_buildingId == 0)
            {
                // Fresh BuildingModel
                _entity = new BuildingEditModel()
                {
                    NumberOfFloors = 1,
                    CampusId = _defaultCampusId 
                };
                _buildingFeatures = new List<BuildingFeatureModel>();
                _buildingRooms = new List<BuildingRoomModel>();
            }
            else
            {
                _entity = await _buildingService.GetAsync(_buildingId);
                _buildingFeatures = await _buildingService.GetBuildingFeaturesAsync(_buildingId);
                _buildingRooms = await _buildingService.GetBuildingRoomsAsync(_buildingId);
            }
            // Paging is switched on only above the initial page size of 15, so 15 rooms show
            // unpaged and 16 rooms are paged; this is computed only during initialization.
            pageable = _buildingRooms.Count > 15 ? true : false;
        }
        finally
        {
            // The client is disposed whether loading finished or threw; exceptions still propagate
            // to the caller.
            httpClient?.Dispose(); 
        }
    }
    private async Task HandleRefreshClick()
    {
        // Only a positive id has stored rooms, so a new or unset building skips the reload.
        if (_buildingId > 0)
        {
            _buildingRooms = await _buildingService.GetBuildingRoomsAsync(_buildingId);
        }
    }
    private async Task SaveItem()
    {
        // Save the building
        HttpResponseMessage response;
        // Any Id of zero or less is treated as new and added.
        if (_entity.Id > 0)
        {
            response = await _buildingService.UpdateAsync(_entity);
        }
        else
        {
            response = await _buildingService.AddAsync(_entity);
        }
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            string stringId = await response.Content.ReadAsStringAsync();
            notifier.ShowSuccess(_loc["BUILDING_SAVED"]);
            // After an add (_buildingId 0), a body such as "42" sets both _buildingId and
            // _entity.Id to 42 and keeps the page open for features and rooms; an update or an
            // unparsable body navigates up instead.
            if (_buildingId <= 0 && int.TryParse(stringId, out int result))
            {
                _buildingId = result;
                _entity.Id = _buildingId;
            }
            else
            {
                _navigationManager.NavigateUpOneLevel();
            }
            // Features are saved in both branches using _buildingId, and this call's response is
            // not inspected because SaveBuildingFeatures reports its own failure.
            await SaveBuildingFeatures(_buildingId); 
        }
        else
        {
            notifier.ShowError(_loc["SAVE_FAILED"], await response.Content.ReadAsStringAsync());
        }
    }
    private void HandleAddNewBuildingRoomClick()
    {
        _selectedRoomId = 0;
        _showRoomDetails = true;
    }
    private void HandleRoomNameClick(int id)
    {
        _selectedRoomId = id;
        _showRoomDetails = true;
    }
    private void HandleRoomDetailsClosing()
    {
        _showRoomDetails = false;
    }
    /// <summary>
    /// Temporary ids count upward from -100 (-100, -99, ...) so unsaved rows get distinct keys for
    /// the edit and remove lookups by Id.
    /// </summary>
    private int _nextFeatureId = -100;
    private void HandleAddNewBuildingFeatureClick()
    {
        int nextId = _nextFeatureId++;
        var newItem = new BuildingFeatureModel { Id = nextId };
        _buildingFeatures.Add(newItem);
        // Copying to a new list gives _buildingFeatures a new reference, which a bound grid can
        // detect as changed data.
        BuildingFeatureModel[] array = _buildingFeatures.ToArray();
        _buildingFeatures = array.ToList();
    }
    private void HandleFeatureGridCellEdit(GridCommandEventArgs args)
    {
        // The edited item is matched back to the stored row by Id, and FeatureId and Quantity are
        // copied onto it; if no row has that Id the edit is dropped.
        var item = args.Item as BuildingFeatureModel;
        var existing = _buildingFeatures.FirstOrDefault(w => w.Id == item.Id);
        if (existing is not null)
        {
           existing.FeatureId = item.FeatureId;
           existing.Quantity = item.Quantity; 
        }
    }
    private void RemoveRange(BuildingFeatureModel item)
    {
        // When no row matches, itemToRemove is null and List.Remove leaves the list unchanged.
        var itemToRemove = _buildingFeatures.FirstOrDefault(w => w.Id == item.Id);
        _buildingFeatures.Remove(itemToRemove);
        BuildingFeatureModel[] array = _buildingFeatures.ToArray();
        _buildingFeatures = array.ToList();
    }
    private async Task<HttpResponseMessage> SaveBuildingFeatures(int buildingId)
    {
        // Just get the BuildingId/FeatureId/Quantity
        var features = new BuildingFeaturesModel();
        // Only FeatureId and Quantity are sent, so row ids, including temporary negative ones,
        // never reach the server; the whole current list goes in one request.
        foreach (var buildingFeature in _buildingFeatures)
        {
            var model = new BuildingFeatureModel()
            {
                FeatureId = buildingFeature.FeatureId,
                Quantity = buildingFeature.Quantity
            };
            features.BuildingFeatures.Add(model);
        }
        HttpResponseMessage response = await _buildingService.SaveBuildingFeaturesAsync(buildingId, features);
        // As in SaveItem, only 200 and 201 count as success; the response is returned either way.
        if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.Created)
        {
            notifier.ShowError(_loc["BUILDING_FEATURES_FAILED_TO_SAVE"], await response.Content.ReadAsStringAsync());
        } 
        return response;
    }
    private async Task ResetBuildingFeatures()
    {
        // Reloading from the service discards unsaved feature edits, and the array copy again
        // gives the grid a new list reference.
        _buildingFeatures = await _buildingService.GetBuildingFeaturesAsync(_buildingId);
        BuildingFeatureModel[] array = _buildingFeatures.ToArray();
        _buildingFeatures = array.ToList();
    }
}
