using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Fee schedules: the CRUD calls the fee schedule list hands to CrudItemList, and the
    /// schedule calls by id.
    /// </summary>
    public interface IFeeSchedulesService : ICrudService<FeeScheduleListModel, FeeScheduleEditModel>
    {
        Task<FeeScheduleListModel[]> GetFeeSchedulesAsync(bool activeOnly = false, int? id = null);

        Task<FeeScheduleEditModel?> GetFeeScheduleAsync(int scheduleId);

        Task<HttpResponseMessage> UpdateFeeScheduleAsync(int scheduleId, FeeScheduleEditModel item);
    }
}
