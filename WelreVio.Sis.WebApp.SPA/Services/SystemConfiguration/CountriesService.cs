/*
 * Typed client for the Countries routes of the "SystemConfigurationAPI" named client, covering
 * countries, states, counties, municipalities and zipcodes. Reads deserialize JSON lists; writes
 * wrap the list in a request model's Data property and return the raw HttpResponseMessage, so
 * callers check the status themselves. Nested routes put the parent ids in the path, so a caller
 * needs, for example, a country id before asking for its states.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Net.Http;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration
{
    public class CountriesService : ICountriesService
    {
        #region Constructors

        private readonly HttpClient _httpClient;
        public CountriesService(IHttpClientFactory httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("SystemConfigurationAPI");
        }

        #endregion

        #region CRUD Methods

        #region Country Services

        public async Task<List<CountryModel>> GetCountriesListAsync()
        {
            // GetFromJsonAsync throws on a non-success status, so read failures surface as
            // exceptions, unlike the write methods, which hand back the response.
            var list = await _httpClient.GetFromJsonAsync<List<CountryModel>>("Countries");
            return list!;
        }

        public async Task<HttpResponseMessage> AddCountriesAsync(List<CountryModel> countries)
        {
            // The list travels inside CountryRequestModel.Data rather than as a bare JSON array;
            // adding uses POST and updating uses PUT on the same route.
            return await _httpClient.PostAsJsonAsync("Countries", new CountryRequestModel() { Data = countries });
        }

        public async Task<HttpResponseMessage> UpdateCountriesAsync(List<CountryModel> countries)
        {
            return await _httpClient.PutAsJsonAsync("Countries", new CountryRequestModel() { Data = countries });
        }
        #endregion
        #region State Services

        public async Task<List<StateModel>> GetStatesListAsync(int countryId)
        {
            // Example: countryId 3 requests Countries/3/States.
            return await _httpClient.GetFromJsonAsync<List<StateModel>>($"Countries/{countryId}/States");
        }

        public async Task<HttpResponseMessage> AddStatesAsync(List<StateModel> states, int countryId)
        {
            return await _httpClient.PostAsJsonAsync($"Countries/{countryId}/States", new StateRequestModel() { Data = states });
        }

        public async Task<HttpResponseMessage> UpdateStatesAsync(List<StateModel> states, int countryId)
        {
            return await _httpClient.PutAsJsonAsync($"Countries/{countryId}/States", new StateRequestModel() { Data = states });
        }
        #endregion
        #region County Services

        public async Task<List<CountyModel>> GetCountiesListAsync(int countryId, int stateId)
        {
            // Example: countryId 3 and stateId 7 request Countries/3/States/7/Counties.
            return await _httpClient.GetFromJsonAsync<List<CountyModel>>($"Countries/{countryId}/States/{stateId}/Counties");
        }

        public async Task<List<CountyMunicipalityModel>> GetCountiesByMunicipalityAsync(int municipalityId)
        {
            // Unlike the nested county route, this one needs only the municipality id and returns
            // CountyMunicipalityModel items.
            return await _httpClient.GetFromJsonAsync<List<CountyMunicipalityModel>>($"Countries/Municipalities/{municipalityId}/Counties");
        }

        public async Task<HttpResponseMessage> AddCountiesAsync(List<CountyModel> counties, int countryId, int stateId)
        {
            // Both parent ids go into the path, so the whole list is posted under that one state.
            return await _httpClient.PostAsJsonAsync($"Countries/{countryId}/States/{stateId}/Counties", new CountyRequestModel() { Data = counties });
        }

        public async Task<HttpResponseMessage> UpdateCountiesAsync(List<CountyModel> counties, int countryId, int stateId)
        {
            return await _httpClient.PutAsJsonAsync($"Countries/{countryId}/States/{stateId}/Counties", new CountyRequestModel() { Data = counties });
        }
        #endregion
        #region Municipality Services
        public async Task<List<MunicipalityModel>> GetMunicipalitiesListAsync(int countryId)
        {
            // This overload lists municipalities under the country alone; the three-id overload
            // below narrows to one county's route.
            return await _httpClient.GetFromJsonAsync<List<MunicipalityModel>>($"Countries/{countryId}/Municipalities");
        }

        public async Task<List<MunicipalityModel>> GetMunicipalitiesListAsync(int countryId, int stateId, int countyId)
        {
            return await _httpClient.GetFromJsonAsync<List<MunicipalityModel>>($"Countries/{countryId}/States/{stateId}/Counties/{countyId}/Municipalities");
        }

        public async Task<List<CountyMunicipalityModel>> GetMunicipalitiesByCountyAsync(int countyId)
        {
            return await _httpClient.GetFromJsonAsync<List<CountyMunicipalityModel>>($"Countries/Counties/{countyId}/Municipalities");
        }

        public async Task<HttpResponseMessage> AddMunicipalitiesAsync(List<MunicipalityModel> municipalities)
        {
            // Municipality writes use the flat Countries/Municipalities route with no parent ids
            // in the path.
            return await _httpClient.PostAsJsonAsync($"Countries/Municipalities", new MunicipalityRequestModel() { Data = municipalities });
        }

        public async Task<HttpResponseMessage> UpdateMunicipalitiesAsync(List<MunicipalityModel> municipalities)
        {
            return await _httpClient.PutAsJsonAsync($"Countries/Municipalities", new MunicipalityRequestModel() { Data = municipalities });
        }
        #endregion
        #region Zipcode Services
        public async Task<List<ZipcodeModel>> GetZipcodesListAsync(int countryId, int stateId, int countyId, int municipalityId)
        {
            // Example: ids 1, 2, 3 and 4 give
            // Countries/1/States/2/Counties/3/Municipalities/4/Zipcodes.
            return await _httpClient.GetFromJsonAsync<List<ZipcodeModel>>($"Countries/{countryId}/States/{stateId}/Counties/{countyId}/Municipalities/{municipalityId}/Zipcodes");
        }

        public async Task<List<CountyMunicipalityModel>> GetLocationsByZipcodeAsync(string zipcode)
        {
            // The zipcode is concatenated into the path as given, so "12345" requests
            // Countries/Zipcodes/12345/Locations.
            return await _httpClient.GetFromJsonAsync<List<CountyMunicipalityModel>>("Countries/Zipcodes/" + zipcode + "/Locations");
        }
        public async Task<HttpResponseMessage> AddZipcodesAsync(List<ZipcodeModel> zipcodes)
        {
            // Like municipalities, zipcode writes use a flat route with no parent ids.
            return await _httpClient.PostAsJsonAsync($"Countries/Zipcodes", new ZipcodeRequestModel() { Data = zipcodes });
        }

        public async Task<HttpResponseMessage> UpdateZipcodesAsync(List<ZipcodeModel> zipcodes)
        {
            return await _httpClient.PutAsJsonAsync($"Countries/Zipcodes", new ZipcodeRequestModel() { Data = zipcodes });
        }
        #endregion
        #endregion
    }
}
