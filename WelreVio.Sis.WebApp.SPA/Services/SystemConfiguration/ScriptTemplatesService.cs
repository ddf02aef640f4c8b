/*
 * Reads script templates and script log entries through the "SystemConfigurationAPI" named client.
 * No client is kept in a field: each call asks the factory for a new one. Log entries come from
 * the template route with the fixed id segment 0. Both calls return the deserialized list
 * directly.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;

public class ScriptTemplatesService : IScriptTemplatesService
{
    private readonly IHttpClientFactory _httpClientFactory;
    
    public ScriptTemplatesService(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    public async Task<List<ScriptTemplateModel>> GetListAsync() =>
        await _httpClientFactory.CreateClient("SystemConfigurationAPI")
            .GetFromJsonAsync<List<ScriptTemplateModel>>("ScriptTemplates");
    public async Task<List<ScriptLogModel>> GetLogEntriesAsync() =>
        await _httpClientFactory.CreateClient("SystemConfigurationAPI")
            .GetFromJsonAsync<List<ScriptLogModel>>("ScriptTemplates/0/Logs");
}
