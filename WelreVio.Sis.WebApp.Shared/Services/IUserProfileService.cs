/*
 * Covers permission checks against navigation menu items, with one overload for a single item and
 * one for a child under its parent. Named preferences can be read as switches, items or filtered
 * lists, then set, shared and deleted. ApplicationActions is nullable.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services
{
    /// <summary>
    /// The signed-in user's profile, preferences and permissions.
    /// </summary>
    public interface IUserProfileService
    {
        ICollection<ApplicationActionItem>? ApplicationActions { get; }

        Task<UserProfileModel?> GetProfileAsync();

        Task SetupForPortalLogin(int portalUserId, int personId);

        Task SaveProfileAsync(UserProfileModel userProfile);

        Task<bool> UserHasPermission(NavMenuItem menuItem);

        Task<bool> UserHasPermission(NavMenuItem parentMenuItem, NavMenuItem childMenuItem);

        Task<bool> GetPreferenceSwitchAsync(string name);

        /// <summary>
        /// defaultValue is optional and defaults to null.
        /// </summary>
        Task<UserPreferenceItem> GetPreferenceAsync(string name, string? defaultValue = null);

        /// <summary>
        /// Picks the preferences whose names match the startsWith prefix.
        /// </summary>
        Task<List<UserPreferenceItem>> GetFilteredPreferenceListAsync(string startsWith);

        Task<UserPreferenceModel> GetPreferencesAsync();

        /// <summary>
        /// SetPreferenceAsync has two overloads, one for an int? value and one for a string.
        /// </summary>
        Task SetPreferenceAsync(string name, int? value);

        Task SetPreferenceAsync(string name, string value);

        /// <summary>
        /// Sharing and deleting address a preference by its int id, while
        /// DeletePreferenceByNameAsync uses its name.
        /// </summary>
        Task<HttpResponseMessage> SetSharedPreferenceAsync(int id, List<int> sharedUsers, List<int> sharedRoles);

        Task<HttpResponseMessage> DeletePreferenceAsync(int id);

        /// <summary>
        /// A synchronous lookup of one action by name, with a nullable result.
        /// </summary>
        ApplicationActionItem? GetApplicationActions(string action);

        Task<HttpResponseMessage> DeletePreferenceByNameAsync(string name);

        Task<List<UserListModel>?> GetPreferenceSharedUsersAsync(int appPreferenceId);

        Task<List<RoleListModel>?> GetPreferenceSharedRolesAsync(int appPreferenceId);
    }
}
