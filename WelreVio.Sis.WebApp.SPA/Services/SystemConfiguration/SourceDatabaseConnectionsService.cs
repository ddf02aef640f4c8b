/*
 * Adds a connection test on top of the base CRUD for source database connections, using one model
 * type for both list and detail.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;

public class SourceDatabaseConnectionsService :
    CrudServiceBase<SourceDatabaseConnectionModel, SourceDatabaseConnectionModel>,
    ISourceDatabaseConnectionsService
{
    public SourceDatabaseConnectionsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }


    /// <summary>
    /// Posts an empty JSON object to "{ControllerName}/TestConnection/{id}". The outcome is only in
    /// the returned response, which the caller must inspect.
    /// </summary>
    public async Task<HttpResponseMessage> TestConnection(int id)
    {
        return await HttpClient.PostAsJsonAsync($"{ControllerName}/TestConnection/{id}", new {});
    }
}
