/*
 * Client for job types that adds a list fetch, which can be filtered by an optional id, to the
 * inherited CRUD operations.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;

namespace WelreVio.Sis.WebApp.SPA.Services.CareerServices;

public class JobTypesService : CrudServiceBase<JobTypeModel, JobTypeModel>, IJobTypesService
{
    public JobTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
    public async Task<List<JobTypeModel>> GetListAsync(int? includeId = null)
    {
        // When includeId is null, the query becomes includeId= with an empty value; when it is 5,
        // the query is includeId=5. A null body gives an empty list.
        var result = await HttpClient.GetFromJsonAsync<List<JobTypeModel>>($"{ControllerName}?includeId={includeId}");
        return result == null ? [] : result.ToList();
    }
}
