/*
 * Besides the generic ICrudService members, with InstitutionModel as both type arguments, it reads
 * and saves institution settings as lists of SystemSettingModel, reads announcements and calendar
 * items, and manages student portal content elements. Reads may return null; writes return the raw
 * HTTP response.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    /// <summary>
    /// Institutions with their settings, announcements, calendar items and student portal content.
    /// </summary>
    public interface IInstitutionsService : ICrudService<InstitutionModel, InstitutionModel>
    {
        Task<List<SystemSettingModel>?> GetInstitutionSettingsAsync();

        Task<HttpResponseMessage> SaveInstitutionSettingsAsync(List<SystemSettingModel> model);

        Task<List<AnnouncementModel>?> GetAnnouncementsAsync();

        Task<List<CalendarItemListModel>?> GetCalendarItemsAsync();

        Task<StudentPortalContentElementEditModel?> GetStudentPortalContentElementAsync(int id);

        /// <summary>
        /// The two overloads list content elements either for one student status id or with no
        /// status id given.
        /// </summary>
        Task<List<StudentPortalContentElementListModel>?> GetStudentPortalContentElementsAsync(int studentStatusId);

        Task<List<StudentPortalContentElementListModel>?> GetStudentPortalContentElementsAsync();

        Task<HttpResponseMessage> AddStudentPortalContactElementAsync(StudentPortalContentElementEditModel item);

        Task<HttpResponseMessage> UpdateStudentPortalContactElementAsync(StudentPortalContentElementEditModel item);

        Task<HttpResponseMessage> Copy(int id);

        Task<InstitutionModel?> GetDefaultAsync();
    }
}
