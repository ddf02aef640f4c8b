using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Student accounts settings, read and saved per process ("General", "RegistrationBilling").
    /// </summary>
    public interface IBusinessProcessConfigurationsService
    {
        Task<GeneralSettingsModel> GetGeneralSettings();

        Task SaveGeneralSettings(GeneralSettingsModel settings);

        Task<RegistrationBillingSettingsModel> GetRegistrationBillingSettings();

        Task SaveRegistrationBillingSettings(RegistrationBillingSettingsModel settings);
    }
}
