/*
 * Catalog CRUD plus a catalog's programs and courses, read as arrays or singly by catalog and
 * program or course id, and a Copy call; reads may return null.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface ICatalogsService : ICrudService<CatalogModel, CatalogModel>
{
    Task<CatalogProgramModel[]?> GetProgramsAsync(int id);

    Task<CatalogProgramEditModel?> GetProgramAsync(int catalogId, int programId);

    Task<CatalogCourseModel[]?> GetCoursesAsync(int id);

    Task<CatalogCourseEditModel?> GetCourseAsync(int catalogId, int CourseId);

    Task<HttpResponseMessage> Copy(int id);
}
