/*
 * Transfer institution service that adds calls for the courses under an institution: list them,
 * get one, add one and update one. Each call is nested under the institution's route.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions;

public class TransferInstitutionsService : CrudServiceBase<TransferInstitutionListModel, TransferInstitutionEditModel>, ITransferInstitutionsService
{
    public TransferInstitutionsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    public async Task<HttpResponseMessage> AddCourseAsync(int transferInstitutionId, TransferCourseEditModel item)
    {
        // Add posts to the Courses route with a trailing slash; the new course's data is only in
        // the body.
        return await HttpClient.PostAsJsonAsync($"{ControllerName}/{transferInstitutionId}/Courses/", item);
    }

    public async Task<HttpResponseMessage> UpdateCourseAsync(int transferInstitutionId, TransferCourseEditModel item)
    {
        // Update sends no course id in the route, so the course to change is identified only by
        // the body.
        return await HttpClient.PutAsJsonAsync($"{ControllerName}/{transferInstitutionId}/Courses", item);
    }

    public async Task<IEnumerable<TransferCourseListModel>>? GetCoursesAsync(int transferInstitutionId)
    {
        // The nullable mark is on the Task, not the list; a JSON null body still completes the
        // task with a null list.
        return await HttpClient.GetFromJsonAsync<List<TransferCourseListModel>>($"{ControllerName}/{transferInstitutionId}/Courses");
    }

    public async Task<TransferCourseEditModel>? GetCourseAsync(int transferInstitutionId, int courseId)
    {
        // Reads one course by both the institution id and the course id.
        return await HttpClient.GetFromJsonAsync<TransferCourseEditModel>($"{ControllerName}/{transferInstitutionId}/Courses/{courseId}");
    }
}
