/*
 * Client service for users, built on CrudServiceBase, that adds institution membership,
 * per-institution roles, lookups, search and settings. Membership and role calls use nested routes
 * under "Users/{userId}/Institutions", and their write calls send a UserInstitutionRequest body.
 * Adding or removing membership and saving roles await the request but return nothing to the
 * caller. Search and top lists read arrays and convert them to lists.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;

public class UsersService :
    CrudServiceBase<UserListModel, UserModel>,
    IUsersService
{
    public UsersService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    public async Task AddUserToInstitutionAsync(int userId, int institutionId)
    {
        await HttpClient.PostAsJsonAsync($"Users/{userId}/Institutions", new UserInstitutionRequest(institutionId));
    }

    public async Task RemoveUserFromInstitutionAsync(int userId, int institutionId)
    {
        await HttpClient.DeleteAsync($"Users/{userId}/Institutions/{institutionId}");
    }

    public async Task<List<InstitutionModel>> GetInstitutionsAsync(int userId)
    {
        return await HttpClient.GetFromJsonAsync<List<InstitutionModel>>($"Users/{userId}/Institutions");
    }
    
    public async Task SaveUserRolesAsync(int userId, int institutionId, List<int> roleIds)
    {
        // Posts the institution id together with the role ids, so the body repeats the id that is
        // already in the route.
        await HttpClient.PostAsJsonAsync($"Users/{userId}/Institutions/{institutionId}/Roles", new UserInstitutionRequest(institutionId, roleIds));
    }

    public async Task<List<InstitutionRoleModel>> GetRolesAsync(int userId, int institutionId)
    {
        return await HttpClient.GetFromJsonAsync<List<InstitutionRoleModel>>($"Users/{userId}/Institutions/{institutionId}/Roles");
    }

    public async Task<List<UserModel>> GetListByIdAsync(List<int> personIds)
    {
        // Ids go into the path comma-separated, e.g. 3, 7 and 12 give "Users/3,7,12/List".
        var ids = string.Join(",", personIds);
        return await HttpClient.GetFromJsonAsync<List<UserModel>>("Users/" +ids + "/List");
    }

    public async Task<List<AdvisorEditModel>> GetUsersByRoleTypeAsync(int roleTypeId, int userId = 0)
    {
        // With the default userId the path starts with "Users/0", e.g. role type 5 gives
        // "Users/0/Roles/5".
        return await HttpClient.GetFromJsonAsync<List<AdvisorEditModel>>($"Users/{userId}/Roles/{roleTypeId}");
    }

    public async Task<List<UserListModel>> SearchAsync(UserSearchRequest item)
    {
        var response = await HttpClient.PostAsJsonAsync($"{ControllerName}/Search", item);

        var users = await response.Content.ReadFromJsonAsync<UserListModel[]>();

        return users.ToList();
    }
    public async Task<List<UserListModel>> GetTopAsync(int amount)
    {
        var users = await HttpClient.GetFromJsonAsync<UserListModel[]>($"{ControllerName}/Top/{amount}");

        // A null JSON body yields an empty list rather than null.
        if (users == null)
        {
            return new List<UserListModel>();
        }

        return users.ToList();
    }

    /// <summary>
    /// Reads settings for the given user id. The overload below reads "{ControllerName}/Settings"
    /// with no id.
    /// </summary>
    public async Task<List<UserSettingModel>> GetSettingsAsync(int id) =>
        await HttpClient.GetFromJsonAsync<List<UserSettingModel>>($"{ControllerName}/{id}/Settings");
    public async Task<List<UserSettingModel>> GetSettingsAsync() =>
        await HttpClient.GetFromJsonAsync<List<UserSettingModel>>($"{ControllerName}/Settings");
}

/// <summary>
/// JSON body for the membership and role calls. The one-argument constructor leaves RoleIds null.
/// </summary>
public record UserInstitutionRequest
{
    public UserInstitutionRequest(int institutionId)
    {
        InstitutionId = institutionId;
    }

    public UserInstitutionRequest(int institutionId, List<int> roleIds)
    {
        InstitutionId = institutionId;
        // Copies the caller's list so later changes to it do not alter the request. A null roleIds
        // throws ArgumentNullException.
        RoleIds = new List<int>(roleIds);
    }

    public int InstitutionId { get; set; }

    public List<int> RoleIds { get; set; }
}
