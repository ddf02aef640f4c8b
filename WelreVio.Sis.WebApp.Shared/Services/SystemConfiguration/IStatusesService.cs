/*
 * On top of status CRUD it lists transfer statuses, new enrollment statuses and status types, and
 * for one status type reads or replaces the ids of the types it may move to and of excluded
 * institutions.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    public interface IStatusesService : ICrudService<StatusModel, StatusModel>
    {
        Task<List<StatusModel>> GetTransferStatusListAsync();

        Task<List<StatusModel>> GetNewEnrollmentStatusListAsync();

        Task<List<StatusTypeModel>> GetStatusTypeListAsync(bool organizationLevel = false);

        Task<List<int>> GetNextStatusTypeListAsync(int statusTypeId);

        Task<List<int>> GetStatusTypeExcludedInstitutionsListAsync(int statusTypeId);

        Task<bool> UpdateStatusType(int statusTypeId, bool isCustomized, List<int> validNextStatusTypeIds, List<int> excludedInstitutionIds);
    }
}
