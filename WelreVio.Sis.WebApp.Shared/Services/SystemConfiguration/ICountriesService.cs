/*
 * Addresses are read level by level, each lookup narrowed by the ids of the levels above it, from
 * countries down through states, counties and municipalities to zipcodes. Saves send a whole list
 * at a time and return the raw HTTP response, so callers read its status themselves.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    /// <summary>
    /// Country, state, county, municipality and zipcode lookups and batch saves.
    /// </summary>
    public interface ICountriesService
    {
        Task<List<CountryModel>> GetCountriesListAsync();

        Task<HttpResponseMessage> AddCountriesAsync(List<CountryModel> countries);

        Task<HttpResponseMessage> UpdateCountriesAsync(List<CountryModel> countries);

        Task<List<StateModel>> GetStatesListAsync(int countryId);

        Task<HttpResponseMessage> AddStatesAsync(List<StateModel> states, int countryId);

        Task<HttpResponseMessage> UpdateStatesAsync(List<StateModel> states, int countryId);

        Task<List<CountyModel>> GetCountiesListAsync(int countryId, int stateId);

        Task<List<CountyMunicipalityModel>> GetCountiesByMunicipalityAsync(int municipalityId);

        Task<HttpResponseMessage> AddCountiesAsync(List<CountyModel> counties, int countryId, int stateId);

        Task<HttpResponseMessage> UpdateCountiesAsync(List<CountyModel> counties, int countryId, int stateId);

        /// <summary>
        /// Two overloads: by country alone, or narrowed to one state and one county.
        /// </summary>
        Task<List<MunicipalityModel>> GetMunicipalitiesListAsync(int countryId);

        Task<List<MunicipalityModel>> GetMunicipalitiesListAsync(int countryId, int stateId, int countyId);

        Task<List<CountyMunicipalityModel>> GetMunicipalitiesByCountyAsync(int countyId);

        /// <summary>
        /// Unlike the state and county saves, the municipality and zipcode saves take no parent ids
        /// as arguments.
        /// </summary>
        Task<HttpResponseMessage> AddMunicipalitiesAsync(List<MunicipalityModel> municipalities);

        Task<HttpResponseMessage> UpdateMunicipalitiesAsync(List<MunicipalityModel> municipalities);

        Task<List<ZipcodeModel>> GetZipcodesListAsync(int countryId, int stateId, int countyId, int municipalityId);

        /// <summary>
        /// Looks up by the zipcode text and answers with county-municipality pairs, the same shape
        /// the two cross lookups above return.
        /// </summary>
        Task<List<CountyMunicipalityModel>> GetLocationsByZipcodeAsync(string zipcode);

        Task<HttpResponseMessage> AddZipcodesAsync(List<ZipcodeModel> zipcodes);

        Task<HttpResponseMessage> UpdateZipcodesAsync(List<ZipcodeModel> zipcodes);
    }
}
