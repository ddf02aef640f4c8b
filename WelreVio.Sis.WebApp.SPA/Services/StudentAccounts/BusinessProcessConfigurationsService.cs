/*
 * Reads and writes student-accounts business-process settings through the StudentAccountsAPI
 * client, mapping the server's name/value rows to typed settings models. Get methods fetch the
 * rows for one process, look up each known name with GetOrAddSetting, which supplies a default
 * when the row is missing, and parse the string value. Save methods fetch the current rows again,
 * then overwrite or append the known names through SetSettingValue. They then PUT the whole list
 * back, so rows not handled here are returned to the server as fetched.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    internal class BusinessProcessConfigurationsService : IBusinessProcessConfigurationsService
    {
        /// <summary>
        /// Only the factory is kept; each method creates its own client from it.
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;

        public BusinessProcessConfigurationsService(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }

        public async Task<GeneralSettingsModel> GetGeneralSettings()
        {
            var settings = new GeneralSettingsModel();

            var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");
            // Rows that GetOrAddSetting adds here go only into this local list and are never sent
            // to the server.
            var studentAccountSettings = await httpClient.GetFromJsonAsync<List<BusinessProcessConfigurationModel>>("BusinessProcessConfigurations/General");

            // A missing row defaults to "0", giving 0; a stored value that is not an integer makes
            // int.Parse throw.
            settings.AccountingSystemId = int.Parse(GetOrAddSetting(studentAccountSettings, "General", "AccountingSystem", "0").Value);
            settings.AccountFormat = GetOrAddSetting(studentAccountSettings, "General", "AccountFormat", "").Value;
            // A missing row defaults to "1", so revenue earning units read as 1.
            settings.RevenueEarningUnits = Convert.ToInt32(GetOrAddSetting(studentAccountSettings, "General", "RevenueEarningUnits", "1").Value);
            // Convert.ToBoolean ignores case, so both this "false" default and the "False" that
            // bool.ToString writes on save parse correctly.
            settings.AutoCancelPaymentPlanOnDrop = Convert.ToBoolean(GetOrAddSetting(studentAccountSettings, "General", "AutoCancelPaymentPlanOnDrop", "false").Value);

            return settings;
        }

        public async Task SaveGeneralSettings(GeneralSettingsModel settings)
        {
            var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");
            // The list is fetched first so that the PUT carries every existing row, not only the
            // four set below.
            var studentAccountSettings = await httpClient.GetFromJsonAsync<List<BusinessProcessConfigurationModel>>("BusinessProcessConfigurations/General");

            SetSettingValue(studentAccountSettings, "General", "AccountingSystem", settings.AccountingSystemId.ToString());
            SetSettingValue(studentAccountSettings, "General", "AccountFormat", settings.AccountFormat);
            SetSettingValue(studentAccountSettings, "General", "RevenueEarningUnits", settings.RevenueEarningUnits.ToString());
            // bool.ToString stores the value as "True" or "False".
            SetSettingValue(studentAccountSettings, "General", "AutoCancelPaymentPlanOnDrop", settings.AutoCancelPaymentPlanOnDrop.ToString());

            // The PUT response is not returned to the caller.
            await httpClient.PutAsJsonAsync("BusinessProcessConfigurations/General", studentAccountSettings);
        }

        public async Task<RegistrationBillingSettingsModel> GetRegistrationBillingSettings()
        {
            var settings = new RegistrationBillingSettingsModel();

            var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");
            var studentAccountSettings = await httpClient.GetFromJsonAsync<List<BusinessProcessConfigurationModel>>("BusinessProcessConfigurations/RegistrationBilling");

            // All six registration billing flags default to false when their row is missing, and
            // the other group id defaults to 0.
            settings.RunDaily = Convert.ToBoolean(GetOrAddSetting(studentAccountSettings, "RegistrationBilling", "RegBillingRunDaily", "False").Value);
            settings.RunRealTime = Convert.ToBoolean(GetOrAddSetting(studentAccountSettings, "RegistrationBilling", "RegBillingRunRealTime", "False").Value);
            settings.NotifyAdmins = Convert.ToBoolean(GetOrAddSetting(studentAccountSettings, "RegistrationBilling", "RegBillingNotifyAdmins", "False").Value);
            settings.NotifyOtherGroup = Convert.ToBoolean(GetOrAddSetting(studentAccountSettings, "RegistrationBilling", "RegBillingNotifyOtherGroup", "False").Value);
            settings.OtherGroupId = Convert.ToInt32(GetOrAddSetting(studentAccountSettings, "RegistrationBilling", "RegBillingOtherGroupId", "0").Value);
            settings.IsEnabled = Convert.ToBoolean(GetOrAddSetting(studentAccountSettings, "RegistrationBilling", "RegBillingIsEnabled", "False").Value);

            return settings;
        }

        public async Task SaveRegistrationBillingSettings(RegistrationBillingSettingsModel settings)
        {
            var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");
            var studentAccountSettings = await httpClient.GetFromJsonAsync<List<BusinessProcessConfigurationModel>>("BusinessProcessConfigurations/RegistrationBilling");

            // Rows are matched by name, so the order of these calls only affects where any newly
            // created rows are appended.
            SetSettingValue(studentAccountSettings, "RegistrationBilling", "RegBillingRunRealTime", settings.RunRealTime.ToString());
            SetSettingValue(studentAccountSettings, "RegistrationBilling", "RegBillingRunDaily", settings.RunDaily.ToString());
            SetSettingValue(studentAccountSettings, "RegistrationBilling", "RegBillingNotifyAdmins", settings.NotifyAdmins.ToString());
            SetSettingValue(studentAccountSettings, "RegistrationBilling", "RegBillingNotifyOtherGroup", settings.NotifyOtherGroup.ToString());
            SetSettingValue(studentAccountSettings, "RegistrationBilling", "RegBillingOtherGroupId", settings.OtherGroupId.ToString());
            SetSettingValue(studentAccountSettings, "RegistrationBilling", "RegBillingIsEnabled", settings.IsEnabled.ToString());

            await httpClient.PutAsJsonAsync("BusinessProcessConfigurations/RegistrationBilling", studentAccountSettings);
        }

        /// <summary>
        /// The empty default is overwritten at once, so a row created here ends up holding the
        /// given value. The caller's list is changed in place.
        /// </summary>
        private void SetSettingValue(List<BusinessProcessConfigurationModel> studentAccountSettings, string processName, string name, string value)
        {
            var setting = GetOrAddSetting(studentAccountSettings, processName, name, "");
            setting.Value = value;
        }

        /// <summary>
        /// Returns the first row whose Name matches, or appends a new row and returns it. For
        /// example, with no "AccountFormat" row, a row with ProcessName "General", Name
        /// "AccountFormat" and Value "" is added to the list and returned.
        /// </summary>
        private BusinessProcessConfigurationModel GetOrAddSetting(List<BusinessProcessConfigurationModel> studentAccountSettings, string processName, string name, string defaultValue = "")
        {
            // The match ignores ProcessName; processName is only used when a new row has to be
            // built.
            var setting = studentAccountSettings.FirstOrDefault(w => w.Name == name);
            if (setting == null)
            {
                setting = new BusinessProcessConfigurationModel { ProcessName = processName, Name = name, Value = defaultValue};
                studentAccountSettings.Add(setting);
            }

            return setting;
        }
    }
}
