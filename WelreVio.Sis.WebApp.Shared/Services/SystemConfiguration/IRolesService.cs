/*
 * Adds to role CRUD a role's actions, read as a list and saved as one RoleActionsModel, plus lists
 * of all roles, of roles by an id, and of role types.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    public interface IRolesService : ICrudService<RoleListModel, RoleModel>
    {
        Task<List<RoleActionModel>> GetRoleActionsAsync(int roleId);

        Task<HttpResponseMessage> SaveRoleActionsAsync(int roleId, RoleActionsModel model);

        Task<List<RoleModel>> GetRoles();

        Task<List<RoleModel>> GetUserRoles(int id);

        Task<List<GenericTypeModel>> GetRoleTypes();
    }
}
