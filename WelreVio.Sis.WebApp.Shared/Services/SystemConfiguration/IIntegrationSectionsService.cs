/*
 * Integration preferences of a section, read by numeric id or by code, and saved as a whole list
 * together with the section's default preference.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    public interface IIntegrationSectionsService
    {
        Task<IntegrationSectionModel?> GetIntegrationPreferencesAsync(int sectionId);

        Task<IntegrationSectionModel?> GetIntegrationPreferencesByCodeAsync(string code);

        Task<HttpResponseMessage> UpdatePreferencesAsync(int sectionId, int defaultPreference, List<IntegrationPreferenceModel> list);
    }
}
