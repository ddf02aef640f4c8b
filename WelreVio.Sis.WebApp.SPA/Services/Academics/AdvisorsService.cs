/*
 * Advisor service, built on the financial aid models, that adds a list call filtered by module
 * name.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;
public class AdvisorsService : CrudServiceBase<AdvisorListModel, AdvisorEditModel>, IAdvisorsService
{
    public AdvisorsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
    public async Task<List<AdvisorListModel>> GetListAsync(string moduleName, bool onlyIfAsssigned = false)
    {
        // moduleName is inserted into the query as given, and the bool is written by ToString, so
        // it appears as True or False.
        return await HttpClient.GetFromJsonAsync<List<AdvisorListModel>>($"{ControllerName}?moduleName={moduleName}&onlyAssigned={onlyIfAsssigned}");
    }
}
