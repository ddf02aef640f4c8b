/*
 * Talks to the StudentGroups endpoints through the CrudServiceBase client, using a fixed
 * StudentGroups route rather than the base controller name. Most methods forward a model and
 * return the raw response. GetListAsync also post-processes each row, building a localized display
 * name and group-type text with the injected localizer, so list rows arrive ready for display.
 */
#nullable enable
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class StudentGroupsService : CrudServiceBase<StudentGroupListModel, StudentGroupEditModel>, IStudentGroupsService
{
    /// <summary>
    /// Resource lookups below use the AS_OF key and the StudentGroupType member names as keys.
    /// </summary>
    private readonly IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc;

    public StudentGroupsService(IHttpClientFactory httpClientFactory, IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> loc) : base(httpClientFactory)
    {
        _loc = loc;
    }

    public async Task<List<StudentGroupMemberListModel>?> GetGroupMembersAsync(int groupId)
    {
        return await HttpClient.GetFromJsonAsync<List<StudentGroupMemberListModel>?>($"StudentGroups/{groupId}/GroupMembers");
    }

    public async Task<List<StudentGroupListModel>?> GetListAsync(bool activeOnly = false)
    {
        // activeOnly is written out as lowercase true or false, giving for example
        // StudentGroups?activeOnly=false.
        var list = await HttpClient.GetFromJsonAsync<List<StudentGroupListModel>?>($"StudentGroups?activeOnly={(activeOnly ? "true" : "false")}");

        foreach (var row in list!)
        {
            // DisplayName starts as the plain name and is replaced only for rows that have a
            // snapshot time.
            row.DisplayName = row.Name;
            if (row.SnapshotDateTime.HasValue)
            {
                // A snapshot row named Honors becomes Honors, then the localized AS_OF text, then
                // the snapshot time as a local date-time string, all separated by spaces.
                row.DisplayName = $"{row.Name} {_loc["AS_OF"]} {row.SnapshotDateTime.ToLocalDateTimeString()}";
            }
            // The StudentGroupType member name serves as the resource key, so the type text is
            // whatever the resources hold for that name.
            row.StudentGroupTypeText = _loc[Enum.GetName(typeof(StudentGroupType), row.StudentGroupType)!]!;
        }

        return list;
    }

    public async Task<HttpResponseMessage> AddNewGroupAsync(StudentGroupEditModel model)
    {
        return await HttpClient.PostAsJsonAsync($"StudentGroups", model);
    }

    public async Task<HttpResponseMessage> AddStudentToGroupAsync(int groupId, StudentGroupMembersModel model)
    {
        return await HttpClient.PutAsJsonAsync($"StudentGroups/{groupId}/GroupMembers", model);
    }

    public async Task<HttpResponseMessage> UpdateStudentGroup(int groupId, StudentGroupEditModel model)
    {
        return await HttpClient.PutAsJsonAsync($"StudentGroups", model);
    }

    public async Task<HttpResponseMessage> CreateSnapshot(int id)
    {
        // An empty object is posted as the body, which serializes to {}; only the route id
        // identifies the group.
        return await HttpClient.PostAsJsonAsync($"StudentGroups/{id}/Snapshot", new object());
    }

    public async Task<HttpResponseMessage> AddGroupHold(List<int> studentList, StudentHoldAddNewModel model)
    {
        // The body pairs the student ids and the hold model in one object, serialized with the web
        // defaults as studentList and model properties; the route carries 0 rather than a group
        // id.
        return await HttpClient.PostAsJsonAsync($"StudentGroups/0/Holds", new { studentList, model });
    }

    public async Task<HttpResponseMessage> UpdateSharedUsersToGroupAsync(int id, StudentGroupSharedUserEditModel model)
    {
        return await HttpClient.PutAsJsonAsync($"StudentGroups/{id}/SharedUsers", model);
    }

    public async Task<HttpResponseMessage> UpdateSharedRolesToGroupAsync(int id, StudentGroupSharedRoleEditModel model)
    {
        return await HttpClient.PutAsJsonAsync($"StudentGroups/{id}/SharedRoles", model);
    }

    public async Task<List<StudentGroupSharedUserListModel>?> GetSharedUsersListAsync(int id)
    {
        return await HttpClient.GetFromJsonAsync<List<StudentGroupSharedUserListModel>>($"StudentGroups/{id}/SharedUsers");
    }

    public async Task<List<StudentGroupSharedRoleListModel>?> GetSharedRolesListAsync(int id)
    {
        return await HttpClient.GetFromJsonAsync<List<StudentGroupSharedRoleListModel>>($"StudentGroups/{id}/SharedRoles");
    }

    public async Task<HttpResponseMessage> DeleteStudentGroupAsync(int id)
    {
        return await HttpClient.DeleteAsync($"StudentGroups/{id}");
    }
}
