/*
 * Project data access that takes all its behavior from CrudServiceBase, using ProjectModel for
 * both its list and edit shapes.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class ProjectsService : CrudServiceBase<ProjectModel, ProjectModel>, IProjectsService
    {
        public ProjectsService(IHttpClientFactory httpClientFactory)
            : base(httpClientFactory)
        {
        }
    }
}
