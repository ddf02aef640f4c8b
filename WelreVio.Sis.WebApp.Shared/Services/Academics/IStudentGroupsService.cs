/*
 * Declares the student group contract, which is CRUD plus members, holds, snapshots and sharing
 * with users and roles. Members, sharing and snapshots are keyed by group id, while AddGroupHold
 * takes a list of student ids with one hold model.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IStudentGroupsService : ICrudService<StudentGroupListModel, StudentGroupEditModel>
{
    Task<List<StudentGroupMemberListModel>?> GetGroupMembersAsync(int groupId);

    /// <summary>
    /// This list call sits beside the CRUD one. activeOnly defaults to false, and the result is
    /// nullable, so callers must handle null as well as an empty list.
    /// </summary>
    Task<List<StudentGroupListModel>?> GetListAsync(bool activeOnly = false);

    Task<HttpResponseMessage> AddNewGroupAsync(StudentGroupEditModel model);

    Task<HttpResponseMessage> AddStudentToGroupAsync(int groupId, StudentGroupMembersModel model);

    Task<HttpResponseMessage> UpdateStudentGroup(int groupId, StudentGroupEditModel model);

    Task<HttpResponseMessage> CreateSnapshot(int id);

    Task<HttpResponseMessage> AddGroupHold(List<int> studentList, StudentHoldAddNewModel model);

    /// <summary>
    /// Users and roles are shared through separate calls and edit models, each keyed by group id.
    /// </summary>
    Task<HttpResponseMessage> UpdateSharedUsersToGroupAsync(int id, StudentGroupSharedUserEditModel model);

    Task<HttpResponseMessage> UpdateSharedRolesToGroupAsync(int id, StudentGroupSharedRoleEditModel model);

    Task<List<StudentGroupSharedUserListModel>?> GetSharedUsersListAsync(int id);

    Task<List<StudentGroupSharedRoleListModel>?> GetSharedRolesListAsync(int id);

    Task<HttpResponseMessage> DeleteStudentGroupAsync(int id);
}
