/*
 * Handles degree records through the shared CRUD base, plus one lookup that reads the degree type
 * options for select lists.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class DegreesService : CrudServiceBase<DegreeListModel, DegreeEditModel>, IDegreesService
{
    public DegreesService(IHttpClientFactory httpClientFactory)
        : base(httpClientFactory)
    {}

    /// <summary>
    /// The types come from the controller's Levels sub-route; a JSON null body gives null.
    /// </summary>
    public async Task<List<SelectOptionModel>?> GetDegreeTypesAsync()
    {
        return await HttpClient.GetFromJsonAsync<List<SelectOptionModel>>(ControllerName + "/Levels");
    }
}
