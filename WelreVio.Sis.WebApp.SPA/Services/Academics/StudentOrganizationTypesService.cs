/*
 * Binds the student organization type list and edit models to the shared CRUD base. It adds a
 * delete call that sends DELETE to the base ControllerName with the id appended, for example
 * ControllerName/7.
 */
#nullable enable
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class StudentOrganizationTypesService : CrudServiceBase<StudentOrganizationTypeListModel, StudentOrganizationTypeEditModel>, IStudentOrganizationTypesService
{
    public StudentOrganizationTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) { }

    public virtual async Task<HttpResponseMessage> DeleteAsync(int id)
    {
        return await HttpClient.DeleteAsync($"{ControllerName}/{id}");
    }
}
