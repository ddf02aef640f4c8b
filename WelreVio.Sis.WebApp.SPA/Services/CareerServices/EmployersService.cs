/*
 * Client for employer records. CrudServiceBase supplies the standard operations with separate list
 * and edit models, and this class adds a fetch of one employer's staff from a nested route.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;

namespace WelreVio.Sis.WebApp.SPA.Services.CareerServices;

public class EmployersService : CrudServiceBase<EmployerListModel, EmployerEditModel>, IEmployersService
{
    public EmployersService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    public async Task<List<EmployerStaffModel>> GetStaffAsync(int employerId)
    {
        var result = await HttpClient.GetFromJsonAsync<EmployerStaffModel[]>($"{ControllerName}/{employerId}/Staff");
        // A null JSON body becomes an empty list, so callers get no null.
        return result == null ? [] : result.ToList();
    }
}
