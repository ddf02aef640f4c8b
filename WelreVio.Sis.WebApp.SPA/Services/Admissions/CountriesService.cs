/*
 * Loads the location lookup lists from the admissions API, where each level is a sub-resource of
 * the one above it: country, state, county, municipality and zipcode. A caller fills cascading
 * selections by passing every parent id chosen so far down the chain.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class CountriesService : ICountriesService
    {
        private readonly HttpClient _httpClient;

        public CountriesService(IHttpClientFactory httpClientFactory)
        {
            // The client is created once from the named "AdmissionsAPI" registration, so its base
            // address and handlers come from that setup, and every route below is relative to it.
            _httpClient = httpClientFactory.CreateClient("AdmissionsAPI");
        }
        public async Task<List<CountryModel>> GetCountriesListAsync()
        {
            // There is no empty-list fallback, so a JSON null body returns null, and a non-success
            // status throws from GetFromJsonAsync.
            return (await _httpClient.GetFromJsonAsync<List<CountryModel>>($"Countries"));
        }
        public async Task<List<StateModel>> GetStatesListAsync(int countryId)
        {
            return (await _httpClient.GetFromJsonAsync<List<StateModel>>($"Countries/{countryId}/States"));
        }
        public async Task<List<CountyModel>> GetCountiesListAsync(int countryId, int stateId)
        {
            return (await _httpClient.GetFromJsonAsync<List<CountyModel>>($"Countries/{countryId}/States/{stateId}/Counties"));
        }
        public async Task<List<MunicipalityModel>> GetMunicipalitiesListAsync(int countryId, int stateId, int countyId)
        {
            return (await _httpClient.GetFromJsonAsync<List<MunicipalityModel>>($"Countries/{countryId}/States/{stateId}/Counties/{countyId}/Municipalities"));
        }
        /// <summary>
        /// All four parent ids are placed in the path, so the zipcodes for country 1, state 2,
        /// county 3 and municipality 4 come from
        /// "Countries/1/States/2/Counties/3/Municipalities/4/Zipcodes".
        /// </summary>
        public async Task<List<ZipcodeModel>> GetZipcodesListAsync(int countryId, int stateId, int countyId, int municipalityId)
        {
            return (await _httpClient.GetFromJsonAsync<List<ZipcodeModel>>($"Countries/{countryId}/States/{stateId}/Counties/{countyId}/Municipalities/{municipalityId}/Zipcodes"));
        }
    }
}
