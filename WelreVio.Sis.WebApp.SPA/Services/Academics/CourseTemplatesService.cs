/*
 * Wraps the HTTP calls for course templates and the courses attached to them, on top of the shared
 * CRUD base. The constructor keeps its own client from the "AcademicsAPI" factory entry for the
 * course-link calls, while GetAsync goes through the base class's HttpClient. Each method hands
 * back the raw response or the parsed model without checking the status.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class CourseTemplatesService : CrudServiceBase<CourseTemplateModel, CourseTemplateModel>, ICourseTemplatesService
{
    readonly HttpClient _httpClient;
    public CourseTemplatesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient("AcademicsAPI");
    }

    public async Task<HttpResponseMessage> DeleteCourseTemplateCourseAsync(int id, int courseId)
    {
        return await _httpClient.DeleteAsync($"{ControllerName}/{id}/Courses/{courseId}");
    }

    public async Task<CourseTemplateModel?> GetAsync(int id, bool includeCourses = false)
    {
        return await HttpClient.GetFromJsonAsync<CourseTemplateModel>($"{ControllerName}/{id}?includeCourses={includeCourses}");
    }

    public async Task<HttpResponseMessage> PostCourseTemplateCourseAsync(int id, CourseTemplateCourseModel model)
    {
        return await _httpClient.PostAsJsonAsync($"{ControllerName}/{id}", model);
    }

    public async Task<HttpResponseMessage> PutCourseTemplateCourseAsync(int id, int courseId, int termOrder)
    {
        // termOrder is sent twice, in the query string and as the TermOrder field of the JSON
        // body.
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{id}/Courses/{courseId}?termOrder={termOrder}", new { TermOrder = termOrder });
    }
}
