using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// Chained address lookups (country, state, county, municipality, zip code) from the admissions API.
/// </summary>
public interface ICountriesService
{
    Task<List<CountryModel>> GetCountriesListAsync();

    Task<List<StateModel>> GetStatesListAsync(int countryId);

    Task<List<CountyModel>> GetCountiesListAsync(int countryId, int stateId);

    Task<List<MunicipalityModel>> GetMunicipalitiesListAsync(int countryId, int stateId, int countyId);

    Task<List<ZipcodeModel>> GetZipcodesListAsync(int countryId, int stateId, int countyId, int municipalityId);
}
