/*
 * Binds StudentOrganizationModel as both the list and the edit shape to the shared CRUD base. It
 * adds a delete that sends DELETE to the base ControllerName followed by the id.
 */
#nullable enable
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class StudentOrganizationsService : CrudServiceBase<StudentOrganizationModel, StudentOrganizationModel>, IStudentOrganizationsService
{
    public StudentOrganizationsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) { }

    public virtual async Task<HttpResponseMessage> DeleteAsync(int id)
    {
        return await HttpClient.DeleteAsync($"{ControllerName}/{id}");
    }
}
