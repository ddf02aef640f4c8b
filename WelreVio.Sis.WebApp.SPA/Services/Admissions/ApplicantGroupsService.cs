/*
 * Client-side wrapper over the ApplicantGroups endpoints of the admissions API, using one named
 * HttpClient created in the constructor. The read methods deserialize JSON lists. GetListAsync
 * also fills in display text on each item through the shared localizer. The write methods send
 * their model as JSON and return the raw HttpResponseMessage, so callers must check the status
 * themselves.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions;

public class ApplicantGroupsService : IApplicantGroupsService
{
    private readonly HttpClient _httpClient;
    private readonly Microsoft.Extensions.Localization.IStringLocalizer<SharedResourceStrings> _loc;

    public ApplicantGroupsService(IHttpClientFactory httpClientFactory,
        IStringLocalizer<SharedResourceStrings> loc)
    {
        // The client is taken once from the factory under the "AdmissionsAPI" name, and the
        // relative paths below resolve against that named client's configuration.
        _httpClient = httpClientFactory.CreateClient("AdmissionsAPI");
        _loc = loc;
    }

    public async Task<List<ApplicantGroupListModel>> GetListAsync(bool activeOnly = false)
    {
        // The flag is written as lowercase true/false explicitly, because bool.ToString would give
        // True/False.
        var model = await _httpClient.GetFromJsonAsync<List<ApplicantGroupListModel>>($"ApplicantGroups?activeOnly={(activeOnly ? "true" : "false")}");
        foreach (var item in model)
        {
            var displayName = item.Name;
            // A group with a snapshot time gets the localized "as of" text and the local time
            // appended, so a group named Fall reads "Fall", then the localized text, then the
            // time. A group without one keeps its plain name.
            if (item.SnapshotDateTime != null)
            {
                displayName = $"{item.Name} {_loc["as of"]} {item.SnapshotDateTime.ToLocalDateTimeString()}";
            }

            item.DisplayName = displayName;
            // The enum member's name serves as the localizer key, so the type text follows the
            // current culture.
            item.ApplicantGroupTypeText = _loc[Enum.GetName(typeof(ApplicantGroupType), item.ApplicantGroupType)];
        }

        return model;
    }

    /// <summary>
    /// The response is returned unchecked, and the same holds for the other write methods below.
    /// </summary>
    public async Task<HttpResponseMessage> AddNewGroupAsync(ApplicantGroupEditModel model)
    {
        return await _httpClient.PostAsJsonAsync("ApplicantGroups", model);
    }

    public async Task<HttpResponseMessage> AddApplicantToGroupAsync(int groupId, ApplicantGroupMembersModel model)
    {
        return await _httpClient.PutAsJsonAsync($"ApplicantGroups/{groupId}/GroupMembers", model);
    }

    public async Task<HttpResponseMessage> UpdateApplicantGroup(int groupId, ApplicantGroupEditModel model)
    {
        return await _httpClient.PutAsJsonAsync($"ApplicantGroups", model);
    }

    public async Task<HttpResponseMessage> CreateSnapshot(int id)
    {
        // The empty anonymous object is serialized as a JSON body of {}.
        return await _httpClient.PostAsJsonAsync($"ApplicantGroups/{id}/Snapshot", new { });
    }

    public async Task<HttpResponseMessage> AddGroupHold(List<int> applicantList, ApplicantHoldAddNewModel model)
    {
        // The applicant ids and the hold model travel together in one anonymous object, serialized
        // as the properties applicantList and model.
        return await _httpClient.PostAsJsonAsync($"ApplicantGroups/{0}/Holds", new { applicantList, model });
    }

    public async Task<HttpResponseMessage> UpdateSharedUsersToGroupAsync(int id, ApplicantGroupSharedUserEditModel model)
    {
        return await _httpClient.PutAsJsonAsync($"ApplicantGroups/{id}/SharedUsers", model);
    }

    public async Task<HttpResponseMessage> UpdateSharedRolesToGroupAsync(int id, ApplicantGroupSharedRoleEditModel model)
    {
        return await _httpClient.PutAsJsonAsync($"ApplicantGroups/{id}/SharedRoles", model);
    }

    public async Task<List<ApplicantGroupSharedUserListModel>> GetSharedUsersListAsync(int id)
    {

        return await _httpClient.GetFromJsonAsync<List<ApplicantGroupSharedUserListModel>>($"ApplicantGroups/{id}/SharedUsers");
    }
    public async Task<List<ApplicantGroupSharedRoleListModel>> GetSharedRolesListAsync(int id)
    {

        return await _httpClient.GetFromJsonAsync<List<ApplicantGroupSharedRoleListModel>>($"ApplicantGroups/{id}/SharedRoles");
    }
}
