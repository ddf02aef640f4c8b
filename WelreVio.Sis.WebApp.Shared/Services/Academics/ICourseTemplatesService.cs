/*
 * Declares the course template contract, which is CRUD on CourseTemplateModel plus calls that add,
 * remove and set the term order of one course inside a template, keyed by template id and course
 * id.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface ICourseTemplatesService : ICrudService<CourseTemplateModel, CourseTemplateModel>
{
    Task<HttpResponseMessage> DeleteCourseTemplateCourseAsync(int id, int courseId);

    /// <summary>
    /// An id-based fetch with includeCourses defaulting to false, so callers that want the
    /// template's courses must pass true; the nullable result must be checked before use.
    /// </summary>
    Task<CourseTemplateModel?> GetAsync(int id, bool includeCourses = false);

    Task<HttpResponseMessage> PostCourseTemplateCourseAsync(int id, CourseTemplateCourseModel model);

    Task<HttpResponseMessage> PutCourseTemplateCourseAsync(int id, int courseId, int termOrder);
}
