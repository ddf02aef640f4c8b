/*
 * Code-behind for a Blazor page that lists zipcodes filtered by a country, state, county and
 * municipality chain, edits the county and municipality locations of one zipcode, and saves
 * additions, edits and deletion flags through ICountriesService. Each filter handler sets its
 * level's Id, replaces every lower selection with a new model and reloads the next level's option
 * list, so a country must be chosen before states exist to pick from. The edit grid does not use
 * those filter lists; it reads counties and municipalities from two dictionaries keyed by state
 * and county, filled on demand. Deletions are only flags until a save method sends them.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components;

public partial class ZipcodesList : ComponentBase
{
    [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
    [Inject] private ICountriesService _countriesService { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }
    private TelerikForm _form { get; set; } = new();
    private bool _activeOnly { get; set; } = true;
    private bool _pageable { get; set; }
    private string _inactiveButtonText { get; set; }
    private object _inactiveButtonIcon { get; set; } = FontIcon.Eye;
    private CountryModel _selectedCountry { get; set; } = new();
    private StateModel _selectedState { get; set; } = new();
    private CountyModel _selectedCounty { get; set; } = new();
    private MunicipalityModel _selectedMunicipality { get; set; } = new();
    private int _nextCountyId { get; set; } = -100;
    private int _pageSize { get; set; } = 15;
    private List<ZipcodeModel> _items { get; set; } = new();
    private List<CountryModel> _countriesList = new();
    private List<StateModel> _statesList = new();
    private List<CountyModel> _countiesList = new();
    private List<MunicipalityModel> _municipalitiesList = new();
    /// <summary>
    /// Counties keyed by StateId and municipalities keyed by CountyId, used as dropdown options in
    /// the location grid. HandleEditZipcode recreates both for each edited zipcode, and the item
    /// change handlers add missing keys, so each key is fetched at most once per edit.
    /// </summary>
    public Dictionary<int, List<CountyModel>> _countiesOptions = new Dictionary<int, List<CountyModel>>();
    public Dictionary<int, List<MunicipalityModel>> _municipalitiesOptions = new Dictionary<int, List<MunicipalityModel>>();

    private string _saveItem { get; set; } = string.Empty;

    /// <summary>
    /// A new list is built on every read; its first value matches _pageSize.
    /// </summary>
    private List<int?> _gridPageSizes
    {
        get
        {
            return new List<int?> { 15, 30, 50, 100 };
        }
    }

    private bool _showZipcodeDetails { get; set; }
    private ZipcodeModel _selectedZipcode { get; set; }


    protected override void OnInitialized()
    {
        _inactiveButtonText = _loc["INCLUDE_INACTIVE"];
    }

    protected override async Task OnInitializedAsync()
    {
        // Countries load before the first RefreshList, which runs with the Ids of the still-empty
        // filter models.
        _countriesList = await _countriesService.GetCountriesListAsync();
        await RefreshList();
    }

    private async Task RefreshList()
    {
        _items = await _countriesService.GetZipcodesListAsync(_selectedCountry.Id, _selectedState.Id, _selectedCounty.Id, _selectedMunicipality.Id);
        // Paging is turned on only when rows exceed one page: 15 rows gives no pager, 16 gives
        // one.
        _pageable = _items.Count > _pageSize;
    }

    private async Task HandleRefreshClick()
    {
        await RefreshList();
    }

    /// <summary>
    /// The details form edits the grid row object itself, not a copy, so changes made here stay on
    /// the entry in _items until RefreshList reloads it.
    /// </summary>
    private async Task HandleEditZipcode(ZipcodeModel model)
    {
        _showZipcodeDetails = true;
        _selectedZipcode = model;
        _selectedZipcode.CountiesMunicipalities = await _countriesService.GetLocationsByZipcodeAsync(model.Code);
        _countiesOptions = new Dictionary<int, List<CountyModel>>();
        _municipalitiesOptions = new Dictionary<int, List<MunicipalityModel>>();
        // Options are fetched once per distinct key. With three locations in state 5 and counties
        // 7, 7 and 9, it makes one counties call and two municipalities calls. The country passed
        // is the filter's country, not one read from the location.
        foreach (var countyMunicipality in _selectedZipcode.CountiesMunicipalities)
        {

            if (!_countiesOptions.TryGetValue(countyMunicipality.StateId, out var counties))
            {
                var newCounties = await _countriesService.GetCountiesListAsync(_selectedCountry.Id, countyMunicipality.StateId);
                _countiesOptions.Add(countyMunicipality.StateId, newCounties);
            }

            if (!_municipalitiesOptions.TryGetValue(countyMunicipality.CountyId, out var municipalities))
            {
                var newMunicipalities = await _countriesService.GetMunicipalitiesListAsync(_selectedCountry.Id, countyMunicipality.StateId, countyMunicipality.CountyId);
                _municipalitiesOptions.Add(countyMunicipality.CountyId, newMunicipalities);
            }
        }
    }

    /// <summary>
    /// Opens the details form with a new ZipcodeModel that holds one location
    /// prefilled with the selected county and municipality.
    /// </summary>
    private void AddNewZipcodeHandler()
    {
        _showZipcodeDetails = true;
        // Id 0 makes SaveZipcodeMunicipalitiesCounties call AddZipcodesAsync instead of
        // UpdateZipcodesAsync.
        _selectedZipcode = new ZipcodeModel
        {
            Id = 0,
            CountiesMunicipalities = new List<CountyMunicipalityModel>() {
                new()  {
                    CountyId = _selectedCounty.Id,
                    MunicipalityId = _selectedMunicipality.Id
                }
            }
        };
    }

    /// <summary>
    /// Adds an empty location to the selected zipcode, using a temporary negative id.
    /// </summary>
    private void AddNewCountyMunicipalityHandler()
    {
        // Generate a placeholder ID
        var placeholderId = _nextCountyId++;

        // Create an empty location to be added
        var emptyCountyMunicipality = new CountyMunicipalityModel
        {
            Id = placeholderId,
        };

        // Add the empty CountyMunicipalityModel dto to the list.  
        _selectedZipcode.CountiesMunicipalities.Add(emptyCountyMunicipality);

        // Builds a new List with the same items, so the property now points to a different
        // instance than before.
        _selectedZipcode.CountiesMunicipalities = _selectedZipcode.CountiesMunicipalities.ToArray().ToList();
    }

    /// <summary>
    /// Deleting only sets a flag here. For a zipcode, SaveZipcodesHandler sends the flagged rows;
    /// for a location, the flag goes out with its zipcode in SaveZipcodeMunicipalitiesCounties.
    /// </summary>
    private void RemoveRange(ZipcodeModel item)
    {
        item.IsDelete = true;
    }
    private void RemoveRange(CountyMunicipalityModel item)
    {
        item.IsDelete = true;
    }


    private async Task HandleItemStateChanged(CountyMunicipalityModel item, int stateId)
    {
        // The old county and municipality belong to the previous state, so both are reset before
        // the new state is stored.
        item.CountyId = 0;
        item.MunicipalityId = 0;
        item.StateId = stateId;
        if (!_countiesOptions.TryGetValue(item.StateId, out var counties))
        {
            // Requires stateId to be in _statesList, which is loaded by OnCountryChangeHandler.
            // The country for the counties call comes from that state entry.
            var state = _statesList.FirstOrDefault(x => x.Id == stateId);
            var newCounties = await _countriesService.GetCountiesListAsync(state.CountryId, state.Id);
            _countiesOptions.Add(item.StateId, newCounties);
        }
    }
    private async Task HandleItemCountyChanged(CountyMunicipalityModel item, int value)
    {
        var countyId = Convert.ToInt32(value);
        // Changing county clears the municipality, because municipalities are keyed by county.
        item.MunicipalityId = 0;
        item.CountyId = countyId;
        if (!_municipalitiesOptions.TryGetValue(item.CountyId, out var municipalities))
        {
            var newMunicipalities = await _countriesService.GetMunicipalitiesListAsync(_selectedCountry.Id, item.StateId, item.CountyId);
            _municipalitiesOptions.Add(item.CountyId, newMunicipalities);
        }
    }

    private async Task OnCountryChangeHandler(object value)
    {
        // A null value leaves the current selection and lists as they are. A value with no
        // matching entry in the list makes FirstOrDefault return null.
        if (value is not null)
        {
            // Sets the Id on the existing country object but replaces the lower levels with new
            // models. The zipcode list is not reloaded here; only a municipality change or the
            // refresh and clear handlers reload it.
            _selectedCountry.Id = _countriesList.FirstOrDefault(x => x.Id == Convert.ToInt32(value)).Id;
            _selectedState = new();
            _selectedCounty = new();
            _selectedMunicipality = new();
            _countiesList = new();
            _municipalitiesList = new();
            _statesList = await _countriesService.GetStatesListAsync(_selectedCountry.Id);
        }
    }
    private async Task OnStateChangeHandler(object value)
    {
        if (value is not null)
        {
            _selectedState.Id = _statesList.FirstOrDefault(x => x.Id == Convert.ToInt32(value)).Id;
            _selectedCounty = new();
            _selectedMunicipality = new();
            _municipalitiesList = new();
            _countiesList = await _countriesService.GetCountiesListAsync(_selectedCountry.Id, _selectedState.Id);
        }
    }
    private async Task OnCountyChangeHandler(object value)
    {
        if (value is not null)
        {
            _selectedCounty.Id = _countiesList.FirstOrDefault(x => x.Id == Convert.ToInt32(value)).Id;
            _selectedMunicipality = new();
            _municipalitiesList = await _countriesService.GetMunicipalitiesListAsync(_selectedCountry.Id, _selectedState.Id, _selectedCounty.Id);
        }
    }
    private async Task OnMunicipalityChangeHandler(object value)
    {
        if (value is not null)
        {
            _selectedMunicipality.Id = _municipalitiesList.FirstOrDefault(x => x.Id == Convert.ToInt32(value)).Id;
            // Only this level of the filter chain reloads the zipcode list on its own.
            await RefreshList();
        }
    }

    private void UpdateLocationItem(GridCommandEventArgs args)
    {
        var item = args.Item as CountyMunicipalityModel;
        // Matches by Id, including the negative placeholder Ids from
        // AddNewCountyMunicipalityHandler. When nothing matches, the edit is dropped.
        var locationToupdate = _selectedZipcode.CountiesMunicipalities.FirstOrDefault(w => w.Id == item.Id);
        if (locationToupdate is not null)
        {
            locationToupdate.Id = item.Id;
            locationToupdate.StateId = item.StateId;
            locationToupdate.CountyId = item.CountyId;
            locationToupdate.MunicipalityId = item.MunicipalityId;
        }
    }

    private void OnClear()
    {
        // Closes the form without reverting changes already made to the row object taken from
        // _items.
        _selectedZipcode = new ZipcodeModel();
        _showZipcodeDetails = false;
    }

    private async Task SaveZipcodesHandler()
    {
        // A default HttpResponseMessage has status 200 OK. When no row is flagged, no request is
        // sent, yet the success branch still shows its message and reloads the list.
        HttpResponseMessage response = new HttpResponseMessage();
        if (_items.Any(x => x.IsDelete))
        {
            response = await _countriesService.UpdateZipcodesAsync(_items.Where(x => x.IsDelete).ToList());
        }

        if (response.IsSuccessStatusCode)
        {
            this.notifier.ShowSuccess(_loc["ZIP_CODES_SAVED"]);
            await RefreshList();
        }
        else
        {
            // On failure, the response body is read as text and shown with the error message.
            var problemDetails = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["ERROR_SAVING_ZIP_CODES"], problemDetails);
        }
    }


    private async Task SaveZipcodeMunicipalitiesCounties()
    {
        HttpResponseMessage response = new HttpResponseMessage();
        // The form closes before the request is sent, so it stays closed even if the save fails.
        _showZipcodeDetails = false;
        // A positive Id means a stored zipcode; the Id 0 set by AddNewZipcodeHandler goes to
        // AddZipcodesAsync.
        if (_selectedZipcode.Id > 0)
        {
            response = await _countriesService.UpdateZipcodesAsync(new List<ZipcodeModel>() { _selectedZipcode });
        }
        else
        {
            response = await _countriesService.AddZipcodesAsync(new List<ZipcodeModel>() { _selectedZipcode });
        }

        if (response.IsSuccessStatusCode)
        {
            this.notifier.ShowSuccess(_loc["ZIP_CODE_SAVED"]);
            await RefreshList();
        }
        else
        {
            var problemDetails = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["ERROR_SAVING_ZIP_CODE"], problemDetails);
        }
    }

    private async Task ClearHandler()
    {
        // Reloads with the current filter selections and does not reset them.
        await RefreshList();
    }
}
