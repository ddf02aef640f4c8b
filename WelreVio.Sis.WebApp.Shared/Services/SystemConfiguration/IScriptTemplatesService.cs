/*
 * Read-only listing of script templates and of script log entries, with no filter arguments.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    public interface IScriptTemplatesService
    {
        Task<List<ScriptTemplateModel>> GetListAsync();

        Task<List<ScriptLogModel>> GetLogEntriesAsync();
    }
}
