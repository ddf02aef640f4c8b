/*
 * Reads and saves the signed-in user's profile, app preferences and permitted actions through two
 * named HTTP clients, and passes the default institution to a page JavaScript function.
 * Preferences and permitted actions are cached in static fields, so every instance in the process
 * shares them and each is loaded on first use. The permission checks fill the actions cache, and
 * GetApplicationActions reads it without loading it, so a UserHasPermission call must come first.
 * Saving a preference posts that item and then reloads the whole preference list from the server.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared;

using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services;

class UserProfileService(
	IHttpClientFactory httpClientFactory,
	IJSRuntime jsRuntime,
	ITermsService termsService,
	IInstitutionsService institutionsService,
	ICampusesService campusesService,
	IStringLocalizer<SharedResourceStrings> loc
) : IUserProfileService
{
	/// <summary>
	/// Shared preference cache; null means not yet loaded, and GetFilteredPreferenceListAsync and
	/// SetPreferenceAsync replace it with a fresh server copy.
	/// </summary>
	static ICollection<UserPreferenceItem>? _applicationPreferences;
	/// <summary>
	/// Stays null until a UserHasPermission overload fetches it; nothing in this class clears it
	/// afterwards.
	/// </summary>
	static ICollection<ApplicationActionItem>? _applicationActions;

	readonly HttpClient _client = httpClientFactory.CreateClient("SystemConfigurationAPI");
	readonly HttpClient _portalClient = httpClientFactory.CreateClient("StudentPortalAPI");
	readonly IJSRuntime _jsRuntime = jsRuntime;
	readonly ITermsService _termsService = termsService;
	readonly IInstitutionsService _institutionsService = institutionsService;
	readonly ICampusesService _campusesService = campusesService;
	readonly IStringLocalizer<SharedResourceStrings> _loc = loc;


	public ICollection<ApplicationActionItem>? ApplicationActions { get => _applicationActions; }

	public async Task<UserProfileModel?> GetProfileAsync()
	{
		var response = await _client.GetAsync("UserProfile");

		// A failed status gives null, and so does a body that cannot be read as a profile, because
		// the catch below leaves profile unset.
		if (!response.IsSuccessStatusCode) return null;


		UserProfileModel? profile = null;

		try
		{
			profile = (await response.Content.ReadFromJsonAsync<UserProfileModel>());
		}
		catch { }

		return profile;
	}

	public async Task SetupForPortalLogin(int portalUserId, int personId)
	{
		// A new GUID is generated on every call, so repeated setups send different values.
		await _portalClient.PostAsJsonAsync("System/SetupPortalLogin", new { portalUserId, personId, userGuid = Guid.NewGuid() });
	}

	public async Task SaveProfileAsync(UserProfileModel userProfile)
	{
		await _client.PostAsJsonAsync("UserProfile", userProfile);
	}

	public async Task<bool> UserHasPermission(NavMenuItem menuItem)
	{
		if (_applicationActions == null)
		{
			_applicationActions = await _client.GetFromJsonAsync<List<ApplicationActionItem>>("UserProfile/Authorizations?appKey=admin");
		}

		// Exact, case-sensitive match between an action's display name and the menu text.
		return _applicationActions.Any(w => w.DisplayName == menuItem.Text);
	}

	public async Task<bool> UserHasPermission(NavMenuItem parentMenuItem, NavMenuItem childMenuItem)
	{
		if (_applicationActions == null)
		{
			// Only on the first load of actions is the stored institution, or "0" when none is
			// stored, pushed to the page script.
			var institutionPreferences = await GetPreferenceAsync("Institution", "0");
			await _jsRuntime.InvokeVoidAsync("saveUserSessionSetting", "default-institution", institutionPreferences.Value);

			_applicationActions = await _client.GetFromJsonAsync<List<ApplicationActionItem>>("UserProfile/Authorizations?appKey=admin");
		}

		// Spaces become underscores and both sides are upper-cased, so parent "Student Records"
		// with child "Grade Entry" gives "STUDENT_RECORDS_=>_GRADE_ENTRY", which matches a display
		// name of "Student Records => Grade Entry".
		return _applicationActions.Any(w => w.DisplayName.Replace(" ", "_").ToUpper() == parentMenuItem.Text.Replace(" ", "_").ToUpper() + "_=>_" + childMenuItem.Text.Replace(" ", "_").ToUpper());
	}

	public async Task<bool> GetPreferenceSwitchAsync(string name)
	{
		// A switch with no stored value counts as "True".
		return (await GetPreferenceAsync(name, "True")).GetBoolValue();
	}

	public async Task<UserPreferenceItem> GetPreferenceAsync(string name, string? defaultValue)
	{
		if (_applicationPreferences == null)
		{
			_applicationPreferences = await _client.GetFromJsonAsync<List<UserPreferenceItem>>("UserProfile/AppPreferences");
		}

		// Only entries tagged "S1S" are considered, and the first one with the name wins.
		var preference = _applicationPreferences.FirstOrDefault(w => w.AppName == "S1S" && w.Name == name);

		if (preference != null)
		{
			// A new item is returned, so callers changing it do not alter the cached entry.
			return new UserPreferenceItem() { Name = preference.Name, Value = preference.Value };
		}

		return new UserPreferenceItem() { Name = name, Value = defaultValue };
	}

	public async Task<List<UserPreferenceItem>> GetFilteredPreferenceListAsync(string startsWith)
	{
		// This always refetches, ignoring the cache, and filters by name prefix alone, without the
		// "S1S" tag.
		_applicationPreferences = await _client.GetFromJsonAsync<List<UserPreferenceItem>>("UserProfile/AppPreferences");

		return _applicationPreferences.Where(w => w.Name.StartsWith(startsWith)).ToList();
	}

	public async Task<UserPreferenceModel> GetPreferencesAsync()
	{
		var languagePreference = await GetPreferenceAsync("Language", "en-US");
		var institutionPreference = await GetPreferenceAsync("Institution", "0");
		var campusPreference = await GetPreferenceAsync("Campus", "0");
		var termPreference = await GetPreferenceAsync("Term", "0");
		// The institution is passed to the page script before the display names below are looked
		// up.
		await _jsRuntime.InvokeVoidAsync("saveUserSessionSetting", "default-institution", institutionPreference.Value);

		var userPreferences = new UserPreferenceModel()
		{
			Language = languagePreference.Value,
			DefaultInstitutionId = institutionPreference.GetIntValue(),
			DefaultCampusId = campusPreference.GetIntValue(),
			DefaultTermId = termPreference.GetIntValue(),
		};

		// A missing id is looked up as 0; when the service returns null, the name falls back to
		// the localized "Not Set" in parentheses.
		var term = await _termsService.GetAsync(termPreference.GetIntValue() ?? 0);

		userPreferences.DefaultTermName = term?.Name ?? $"({_loc["Not Set"]})";

		var campus = await _campusesService.GetAsync(campusPreference.GetIntValue() ?? 0);
		userPreferences.DefaultCampusName = campus?.Name ?? $"({_loc["Not Set"]})";

		var institution = await _institutionsService.GetAsync(institutionPreference.GetIntValue() ?? 0);
		userPreferences.DefaultInstitutionName = institution?.Name ?? $"({_loc["Not Set"]})";


		return userPreferences;
	}

	public async Task SetPreferenceAsync(string name, int? value)
	{
		// Null is saved as "0", the same default that GetPreferencesAsync uses for institution,
		// campus and term.
		await SetPreferenceAsync(name, (value ?? 0).ToString());
	}

	public async Task SetPreferenceAsync(string name, string value)
	{
		if (_applicationPreferences == null)
		{
			_applicationPreferences = await _client.GetFromJsonAsync<List<UserPreferenceItem>>("UserProfile/AppPreferences");
		}

		var preference = _applicationPreferences.FirstOrDefault(w => w.AppName == "S1S" && w.Name == name);

		if (preference == null)
		{
			// An unknown name is added to the local cache under the "S1S" tag, so the post below
			// always sends a tagged item.
			preference = new UserPreferenceItem() { AppName = "S1S", Name = name, Value = value };
			_applicationPreferences.Add(preference);
		}

		preference.Value = value;

		await _client.PostAsJsonAsync("UserProfile/AppPreferences", preference);

		// The reload replaces the local list, so the cache reflects whatever the server stored
		// after the post.
		_applicationPreferences = await _client.GetFromJsonAsync<List<UserPreferenceItem>>("UserProfile/AppPreferences");
	}


	public async Task<HttpResponseMessage> SetSharedPreferenceAsync(int id, List<int> sharedUsers, List<int> sharedRoles)
	{
		var sharedPreference = new UserPreferenceItem();
		sharedPreference.Id = id;
		// The incoming user and role lists are copied into new lists on the item that is sent.
		sharedPreference.UsersId = new List<int>(); foreach (var user in sharedUsers) sharedPreference.UsersId.Add(user);
		sharedPreference.RolesId = new List<int>(); foreach (var role in sharedRoles) sharedPreference.RolesId.Add(role);

		return await _client.PutAsJsonAsync("UserProfile/AppPreferences/Shared", sharedPreference);
	}

	public async Task<HttpResponseMessage> DeletePreferenceAsync(int id)
	{
		return await _client.DeleteAsync($"UserProfile/AppPreferences/{id}");
	}

	public ApplicationActionItem? GetApplicationActions(string action)
	{
		var actionName = action;

		// For settings paths only the last two segments are matched, e.g.
		// "/settings/config/grading/scales" becomes "grading/scales".
		if (action.Contains("/settings/config/")) {
			IEnumerable<string> lastTwoWords = action.Split("/").TakeLast(2);
			actionName = string.Join("/", lastTwoWords);
		}

		// The match is a substring test on ActionName, and the first action containing it is
		// returned, or null when none does.
		return ApplicationActions.FirstOrDefault(x => x.ActionName.Contains(actionName));
	}

	public async Task<HttpResponseMessage> DeletePreferenceByNameAsync(string name)
	{
		return await _client.DeleteAsync($"UserProfile/AppPreferences/Name/" + name);
	}

	public async Task<List<UserListModel>?> GetPreferenceSharedUsersAsync(int appPreferenceId)
	{
		// Null is returned when the response body is JSON null.
		return await _client.GetFromJsonAsync<List<UserListModel>?>($"UserProfile/AppPreferences/{appPreferenceId}/SharedUsers");
	}

	public async Task<List<RoleListModel>?> GetPreferenceSharedRolesAsync(int appPreferenceId)
	{
		return await _client.GetFromJsonAsync<List<RoleListModel>?>($"UserProfile/AppPreferences/{appPreferenceId}/SharedRoles");
	}
}
