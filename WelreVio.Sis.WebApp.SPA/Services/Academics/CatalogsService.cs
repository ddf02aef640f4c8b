/*
 * Catalog service that adds reads of a catalog's programs and courses, one at a time or as a full
 * set, plus a clone call. These routes use the literal Catalogs prefix instead of ControllerName.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;
public class CatalogsService : CrudServiceBase<CatalogModel, CatalogModel>, ICatalogsService
{
    public CatalogsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    public async Task<CatalogProgramModel[]?> GetProgramsAsync(int id)
    {
        var cPrograms = await HttpClient.GetFromJsonAsync<CatalogProgramModel[]>($"Catalogs/{id}/Programs");

        foreach (var item in cPrograms)
        {
            // Builds a display label: for example, Name "Biology" and Code "BIO" give "Biology
            // [BIO]".
            item.DisplayName = item.Name + " [" + item.Code + "]";
        }

        return cPrograms;
    }

    public async Task<CatalogProgramEditModel?> GetProgramAsync(int catalogId, int programId)
    {
        // Returns the edit model for a single program, while the list call returns the lighter
        // CatalogProgramModel.
        return await HttpClient.GetFromJsonAsync<CatalogProgramEditModel>($"Catalogs/{catalogId}/Programs/{programId}");
    }
    public async Task<CatalogCourseModel[]?> GetCoursesAsync(int id)
    {
        return await HttpClient.GetFromJsonAsync<CatalogCourseModel[]>($"Catalogs/{id}/Courses");
    }

    public async Task<CatalogCourseEditModel?> GetCourseAsync(int catalogId, int CourseId)
    {
        return await HttpClient.GetFromJsonAsync<CatalogCourseEditModel>($"Catalogs/{catalogId}/Courses/{CourseId}");
    }

    public async Task<HttpResponseMessage> Copy(int id)
    {
        // Sends the id twice: once in the Clone route and once in the body as {Id: id}.
        return await HttpClient.PostAsJsonAsync($"Catalogs/{id}/Clone", new { Id = id });
    }
}
