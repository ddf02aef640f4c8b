/*
 * Client-side service for roles. CRUD comes from CrudServiceBase, with RoleListModel for lists and
 * RoleModel for details. The extra methods call fixed "Roles" routes on the base class's
 * HttpClient. GetRoleActionsAsync and SaveRoleActionsAsync read and post one role's action set at
 * the same route, e.g. roleId 4 uses "Roles/4/actions".
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration
{
    public class RolesService :
        CrudServiceBase<RoleListModel, RoleModel>,
        IRolesService
    {
        public RolesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
        }

        public async Task<List<RoleActionModel>> GetRoleActionsAsync(int roleId)
        {
            return await HttpClient.GetFromJsonAsync<List<RoleActionModel>>($"Roles/{roleId}/actions");
        }

        public async Task<HttpResponseMessage> SaveRoleActionsAsync(int roleId, RoleActionsModel model)
        {
            return await HttpClient.PostAsJsonAsync($"Roles/{roleId}/actions", model);
        }

        public async Task<List<RoleModel>> GetRoles()
        {
            return await HttpClient.GetFromJsonAsync<List<RoleModel>>("Roles");
        }
        /// <summary>
        /// Calls "Roles/{id}", e.g. id 9 gives "Roles/9", and expects a list of roles back rather
        /// than a single role.
        /// </summary>
        public async Task<List<RoleModel>> GetUserRoles(int id)
        {
            return await HttpClient.GetFromJsonAsync<List<RoleModel>>($"Roles/{id}");
        }
        /// <summary>
        /// Reads role types from "Roles/Types" as GenericTypeModel items. The type is spelled out
        /// with its full workflow-models namespace.
        /// </summary>
        public async Task<List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels.GenericTypeModel>> GetRoleTypes() =>
            await HttpClient.GetFromJsonAsync<List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels.GenericTypeModel>>("Roles/Types");
    }
}
