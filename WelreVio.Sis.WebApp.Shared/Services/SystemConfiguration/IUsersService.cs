/*
 * Adds to user CRUD a user's membership in institutions and the roles held in each, read as
 * InstitutionModel and InstitutionRoleModel lists and saved as a list of role ids per institution.
 * Users are also listed by ids, by search, as the first amount, or by role type as
 * AdvisorEditModel, and settings are read with or without an id.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    public interface IUsersService : ICrudService<UserListModel, UserModel>
    {
        Task AddUserToInstitutionAsync(int userId, int institutionId);

        Task RemoveUserFromInstitutionAsync(int userId, int institutionId);

        Task<List<InstitutionModel>> GetInstitutionsAsync(int userId);

        Task SaveUserRolesAsync(int userId, int institutionId, List<int> roleIds);

        Task<List<InstitutionRoleModel>> GetRolesAsync(int userId, int institutionId);

        Task<List<UserModel>> GetListByIdAsync(List<int> personIds);

        Task<List<AdvisorEditModel>> GetUsersByRoleTypeAsync(int roleTypeId, int userId = 0);

        Task<List<UserListModel>> SearchAsync(UserSearchRequest item);

        Task<List<UserListModel>> GetTopAsync(int amount);

        Task<List<UserSettingModel>> GetSettingsAsync(int id);

        Task<List<UserSettingModel>> GetSettingsAsync();
    }
}
