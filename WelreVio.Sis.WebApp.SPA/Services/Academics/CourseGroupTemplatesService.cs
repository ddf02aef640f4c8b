/*
 * Course group template service that adds two calls. One saves a category's courses and activities
 * as a new template. The other replaces an existing template by id. Both use the literal
 * CourseGroupTemplates route instead of ControllerName.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;
public class CourseGroupTemplatesService : CrudServiceBase<CourseGroupTemplateModel, CourseGroupTemplateModel>, ICourseGroupTemplatesService
{
    public CourseGroupTemplatesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    public async Task<HttpResponseMessage> SaveCategoryAsTemplateAsync(string templateName,
                                                                       List<ProgramCourseModel> courses,
                                                                       List<ProgramActivityModel> activities)
    {
        // Sends {templateName, courses, activities} as a single JSON body, so the courses and
        // activities arrive together as one template.
        return await HttpClient.PostAsJsonAsync($"CourseGroupTemplates/category", new { templateName, courses, activities });
    }

    public async Task<HttpResponseMessage> UpdateCourseGroupTemplateAsync(int courseTemplateId, CourseGroupTemplateModel model)
    {
        // The id in the route picks the template; the model supplies the new content.
        return await HttpClient.PutAsJsonAsync($"CourseGroupTemplates/{courseTemplateId}", model);
    }
}
