/*
 * Organization settings are read as a nullable list of SystemSettingModel and saved back as a
 * list; the personal identification configuration is read and saved as one model. Saves and the
 * preset initialization return the raw HTTP response.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    /// <summary>
    /// Organization-wide settings, including the personal identification options.
    /// </summary>
    public interface IOrganizationsService
    {
        Task<List<SystemSettingModel>?> GetOrganizationSettingsAsync();

        Task<HttpResponseMessage> SaveOrganizationSettingsAsync(List<SystemSettingModel> model);

        Task<PersonalIdentificationConfigurationModel?> GetPersonalIdConfigurationAsync();

        Task<HttpResponseMessage> SavePersonalIdConfigurationAsync(PersonalIdentificationConfigurationModel model);

        Task<HttpResponseMessage> InitializeOrganizationWithPresetDataAsync();
    }
}
