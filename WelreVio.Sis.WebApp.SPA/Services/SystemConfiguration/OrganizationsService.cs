/*
 * Loads and saves organization-wide settings as a list of name/value entries, and maps a fixed
 * subset of them to and from a personal identification configuration model. Both the get and save
 * paths first reload the full list into the shared Settings property. The private helpers then
 * look up entries by name in that list, creating any missing ones. Saving sends the whole list
 * back, so settings the model does not cover are kept and newly created entries are included.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;

public class OrganizationsService : IOrganizationsService
{
    /// <summary>
    /// Working copy of the last loaded settings. It is replaced on each personal id get or save and
    /// appended to by GetSettingValue, so the helpers must only run after a load.
    /// </summary>
    private List<SystemSettingModel> Settings { get; set; } = [];

    private readonly HttpClient _httpClient;
    public OrganizationsService(IHttpClientFactory httpClientFactory)
    {
        // A single client is created here and reused for the lifetime of the service.
        _httpClient = httpClientFactory.CreateClient("SystemConfigurationAPI");
    }

    /// <summary>
    /// Retrieves the organization settings asynchronously from the server.
    /// </summary>
    /// <returns>Returns a list of SystemSettingModel objects representing the organization settings.</returns>
    public async Task<List<SystemSettingModel>?> GetOrganizationSettingsAsync() =>
        await _httpClient.GetFromJsonAsync<List<SystemSettingModel>>("Organization/Settings");


    /// <summary>
    /// Saves the organization settings asynchronously using HTTP PUT request.
    /// </summary>
    /// <param name="model">The list of SystemSettingModel representing the organization settings to be saved.</param>
    /// <returns>The response message indicating the success or failure of the operation.</returns>
    public async Task<HttpResponseMessage> SaveOrganizationSettingsAsync(List<SystemSettingModel> model)
    {
        return await _httpClient.PutAsJsonAsync("Organization/Settings", new SaveSettingsRequestModel
        {
            AppName = "S1S",
            Settings = model
        });
    }

    public async Task<PersonalIdentificationConfigurationModel?> GetPersonalIdConfigurationAsync()
    {
        var result = new PersonalIdentificationConfigurationModel();

        Settings = await GetOrganizationSettingsAsync();

        // A missing entry is created with "0", which Enum.TryParse reads as the enum value 0.
        // Member names also parse. If parsing fails, the model keeps its constructor default.
        if (Enum.TryParse(GetSettingValue("FullNameFormat", "0").Value, out FullNameFormat fullNameFormat))
        {
            result.FullNameFormat = fullNameFormat;
        }

        // Each flag reads as false when its entry is missing (created as "False") or holds text
        // other than true or false, case-insensitively.
        result.EnablePreferredName = GetSettingBoolValue("EnablePreferredName");
        result.EnablePreferredGender = GetSettingBoolValue("EnablePreferredGender");
        result.EnableLegalSex = GetSettingBoolValue("EnableLegalSex");
        result.EnablePronoun = GetSettingBoolValue("EnablePronoun");
        result.EnableTitle = GetSettingBoolValue("EnableTitle");
        result.EnableSuffix = GetSettingBoolValue("EnableSuffix");
        result.EnableAdditionalLastName = GetSettingBoolValue("EnableAdditionalLastName");
        result.EnableMiddleName = GetSettingBoolValue("EnableMiddleName");
        result.EnableMiddleInitial = GetSettingBoolValue("EnableMiddleInitial");

        return result;
    }

    public async Task<HttpResponseMessage> SavePersonalIdConfigurationAsync(PersonalIdentificationConfigurationModel model)
    {
        // Get current settings
        Settings = await GetOrganizationSettingsAsync();

        // Update from model
        SetSettingValue("FullNameFormat", model.FullNameFormat);
        // bool.ToString writes "True" or "False", which GetSettingBoolValue parses back. The enum
        // above is written as its member name, which Enum.TryParse also accepts.
        SetSettingValue("EnablePreferredName", model.EnablePreferredName);
        SetSettingValue("EnablePreferredGender", model.EnablePreferredGender);
        SetSettingValue("EnableLegalSex", model.EnableLegalSex);
        SetSettingValue("EnablePronoun", model.EnablePronoun);
        SetSettingValue("EnableTitle", model.EnableTitle);
        SetSettingValue("EnableSuffix", model.EnableSuffix);
        SetSettingValue("EnableAdditionalLastName", model.EnableAdditionalLastName);
        SetSettingValue("EnableMiddleName", model.EnableMiddleName);
        SetSettingValue("EnableMiddleInitial", model.EnableMiddleInitial);

        // Save settings
        return await SaveOrganizationSettingsAsync(Settings);
    }

    private bool GetSettingBoolValue(string settingName)
    {
        if (bool.TryParse(GetSettingValue(settingName, "False").Value, out bool value))
        {
            return value;
        }

        return false;
    }

    private void SetSettingValue(string settingName, object value)
    {
        // The new value is passed as the default, so a missing entry is created already holding
        // it. The assignment below only changes entries that already existed.
        var setting = GetSettingValue(settingName, value.ToString());

        setting.Value = value.ToString();
    }

    /// <summary>
    /// Returns the entry itself, not just its value, so callers can change it in place. Matching is
    /// case-sensitive and takes the first entry with that name. A missing name is added to Settings
    /// with AppName "S1S", even on the read-only path.
    /// </summary>
    private SystemSettingModel GetSettingValue(string settingName, string defaultValue)
    {
        var setting = Settings.FirstOrDefault(w => w.Name == settingName);

        if (setting is null)
        {
            setting = new SystemSettingModel
            {
                Name = settingName,
                Value = defaultValue,
                AppName = "S1S"
            };

            Settings.Add(setting);
        }

        return setting;
    }

    /// <summary>
    /// The body carries only Id set to 0.
    /// </summary>
    public async Task<HttpResponseMessage> InitializeOrganizationWithPresetDataAsync() =>
        await _httpClient.PutAsJsonAsync("Organization/Configuration/Initialize", new { Id = 0 });
}
