/*
 * Backs a page that creates or edits a high school record with cascading country, state and county
 * choices. On initialization it loads countries through the named "AdmissionsAPI" client. It then
 * either starts a blank model or fetches the stored record and preloads states and counties for
 * its saved country and state. The change handlers keep the shared _entity and both dependent
 * lists in step as the user picks a country, then a state. Saving picks update or add by Id, then
 * navigates up one level on success or shows the response body through the cascaded notifier.
 */
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Extensions;
using ICountriesService = WelreVio.Sis.WebApp.Shared.Services.Admissions.ICountriesService;
namespace WelreVio.Sis.Admissions.Components.HighSchools
{
    public partial class HighSchoolDetails
    {
        /// <summary>
        /// Route value; zero, the int default, selects a new record.
        /// </summary>
        [Parameter]
        public int id { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        
        [CascadingParameter] private bool isReadonly { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
	[Inject]
        private IInstitutionsService _institutionsService { get; set; }
	[Inject]
        private ICountriesService _countriesService { get; set; }
        [Inject]
        private IHighSchoolsService _service { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }

        HighSchoolEditModel _entity {get;set;} = new HighSchoolEditModel();

        ReferenceItemModel[] _countryList {get;set;} = [];

        TelerikForm form { get; set; }

        /// <summary>
        /// Both lists start empty, so the dependent dropdowns have no choices until a country or
        /// state is known.
        /// </summary>
        List<StateModel> _statesList = [];
        List<CountyModel> _countyList = [];

        /// <summary>
        /// Cancels by navigating up one level; nothing in _entity is sent to the service.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync() 
        {
            var client = _httpClientFactory.CreateClient("AdmissionsAPI");
            _countryList = await client.GetFromJsonAsync<ReferenceItemModel[]>("Countries");

            if (id == 0)
            {
                _entity = new HighSchoolEditModel();
            }
            else
            {
                _entity = await _service.GetAsync(id);

                if (_entity.CountryId != null)
                {
                    _statesList = await _countriesService.GetStatesListAsync((int)_entity.CountryId);
                }

                // Counties depend on both country and state, so they are only fetched once a state
                // is stored.
                if (_entity.StateId != null)
                {
                    _countyList = await _countriesService.GetCountiesListAsync((int)_entity.CountryId, (int)_entity.StateId);
                }
            }
        }

        private async Task HandleCountryChange(object value)
        {
           // A null value leaves the entity and both lists unchanged.
           if (value != null)
            {
                // Assigned before the lookup so the state list filter and the enabled state use
                // the new country. A different country clears the stored StateId, CountyId and counties.
                var newCountryId = Convert.ToInt32(value);
                if (_entity.CountryId != newCountryId)
                {
                    _entity.StateId = null;
                    _entity.CountyId = null;
                    _countyList = [];
                }
                _entity.CountryId = newCountryId;

                // Trigger the state list loading
                _statesList = await _countriesService.GetStatesListAsync((int)_entity.CountryId);
            }
        }

        private async Task HandleStateChange(object value)
        {
           // Unlike a country change, this does not clear CountyId; only the county list is
           // reloaded for the stored country and the new state.
           if (value != null)
            {
                _entity.StateId = Convert.ToInt32(value);

                // Trigger the counties list loading
                _countyList = await _countriesService.GetCountiesListAsync((int)_entity.CountryId, (int)_entity.StateId);
            }
        }
        
        private async Task SaveItem()
        {
            HttpResponseMessage response = null;

            // An Id above zero is treated as an existing record and updated; zero or less goes
            // through AddAsync.
            if(_entity.Id > 0)
                response = await _service.UpdateAsync(_entity);
            else
                response = await _service.AddAsync(_entity);

            // Only 200 OK or 201 Created count as success; any other status, such as 400, keeps
            // the user on the page.
            if (response.StatusCode == System.Net.HttpStatusCode.OK ||
                response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // The raw response body becomes the error detail, so whatever text the API
                // returned is shown.
                var content = await response.Content.ReadAsStringAsync();

                notifier.ShowError("Save Failed", content);
            }
        }
    }
}
