/*
 * Declares the faculty contract: CRUD with separate list and edit models, plus an add call and two
 * nullable lists, courses keyed by term id and schedule times keyed by faculty id.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IFacultiesService : ICrudService<FacultyListModel, FacultyEditModel>
{
    Task<HttpResponseMessage> AddFacultyAsync(FacultyEditModel model);

    Task<List<FacultyCourseModel>?> GetCourseListAsync(int termId);

    Task<List<FacultyScheduleModel>?> GetScheduleTimeListAsync(int facultyId);
}
