/*
 * Handles faculty records through the shared CRUD base, with calls for adding a faculty, reading a
 * term's course sections and a faculty member's schedule times, and list overrides that drop the
 * id filter.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class FacultiesService : CrudServiceBase<FacultyListModel, FacultyEditModel>, IFacultiesService
{
    public FacultiesService(IHttpClientFactory httpClientFactory)
        : base(httpClientFactory)
    {}

    public async Task<HttpResponseMessage> AddFacultyAsync(FacultyEditModel model)
    {
        // A null ControllerName falls back to an empty path, which posts to the client's base
        // address.
        return await HttpClient.PostAsJsonAsync(ControllerName ?? "", model);
    }

    public async Task<List<FacultyCourseModel>?> GetCourseListAsync(int termId)
    {
        return await HttpClient.GetFromJsonAsync<List<FacultyCourseModel>?>($"TermCourseSections/CurrentUser/CourseSections?termId={termId}");
    }

    public async Task<List<FacultyScheduleModel>?> GetScheduleTimeListAsync(int facultyId)
    {
        return await HttpClient.GetFromJsonAsync<List<FacultyScheduleModel>>($"{ControllerName}/{facultyId}/ScheduleTime");
    }

    public override async Task<List<FacultyListModel>?> GetListAsync()
    {
        return await GetListAsync(false);
    }

    public override async Task<List<FacultyListModel>?> GetListAsync(bool activeOnly, int? id = null)
    {
        // The id argument is ignored and null is always passed on, so only activeOnly reaches the
        // base call; the parameterless overload passes false.
        return await base.GetListAsync(activeOnly, null);
    }
}
