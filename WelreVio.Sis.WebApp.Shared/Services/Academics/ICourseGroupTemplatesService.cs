/*
 * Declares the course group template contract, which is the CRUD service typed on
 * CourseGroupTemplateModel for both lists and edits, plus two calls that return raw HTTP
 * responses.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface ICourseGroupTemplatesService : ICrudService<CourseGroupTemplateModel, CourseGroupTemplateModel>
{
    Task<HttpResponseMessage> SaveCategoryAsTemplateAsync(string templateName, List<ProgramCourseModel> courses, List<ProgramActivityModel> activities);

    Task<HttpResponseMessage> UpdateCourseGroupTemplateAsync(int courseTemplateId, CourseGroupTemplateModel model);
}
