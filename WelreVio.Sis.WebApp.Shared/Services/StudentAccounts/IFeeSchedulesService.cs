using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Fee schedules. The list, read, add and update calls follow the CRUD pattern; there is no
    /// delete.
    /// </summary>
    public interface IFeeSchedulesService
    {
        Task<FeeScheduleListModel[]> GetFeeSchedulesAsync(bool activeOnly = false, int? id = null);

        Task<FeeScheduleEditModel?> GetFeeScheduleAsync(int scheduleId);

        Task<HttpResponseMessage> UpdateFeeScheduleAsync(int scheduleId, FeeScheduleEditModel item);

        Task<List<FeeScheduleListModel>?> GetListAsync();

        Task<List<FeeScheduleListModel>?> GetListAsync(bool activeOnly, int? id = null);

        Task<FeeScheduleEditModel> GetAsync(int id);

        Task<HttpResponseMessage> AddAsync(FeeScheduleEditModel item);

        Task<HttpResponseMessage> UpdateAsync(FeeScheduleEditModel item);
    }
}
