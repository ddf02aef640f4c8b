/*
 * Declares the applicant group contract, which is not built on the CRUD service and has the same
 * shape as the student group one. Group edits and sharing are keyed by group id, while
 * AddGroupHold takes a list of applicant ids with one hold model. Writes return raw HTTP
 * responses.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// Applicant groups: lists, members, holds, snapshots and the users and roles a group is shared with.
/// </summary>
public interface IApplicantGroupsService
{
    /// <summary>
    /// activeOnly defaults to false. Unlike the student group list, this result is not nullable.
    /// </summary>
    Task<List<ApplicantGroupListModel>> GetListAsync(bool activeOnly = false);

    Task<HttpResponseMessage> AddNewGroupAsync(ApplicantGroupEditModel model);

    Task<HttpResponseMessage> AddApplicantToGroupAsync(int groupId, ApplicantGroupMembersModel model);

    Task<HttpResponseMessage> UpdateApplicantGroup(int groupId, ApplicantGroupEditModel model);

    Task<HttpResponseMessage> CreateSnapshot(int id);

    Task<HttpResponseMessage> AddGroupHold(List<int> applicantList, ApplicantHoldAddNewModel model);

    Task<HttpResponseMessage> UpdateSharedUsersToGroupAsync(int id, ApplicantGroupSharedUserEditModel model);

    Task<HttpResponseMessage> UpdateSharedRolesToGroupAsync(int id, ApplicantGroupSharedRoleEditModel model);

    Task<List<ApplicantGroupSharedUserListModel>> GetSharedUsersListAsync(int id);

    Task<List<ApplicantGroupSharedRoleListModel>> GetSharedRolesListAsync(int id);
}
