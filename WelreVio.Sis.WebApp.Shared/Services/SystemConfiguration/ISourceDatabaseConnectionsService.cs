/*
 * CRUD over source database connections, plus a connection test for one connection by its id.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    public interface ISourceDatabaseConnectionsService : ICrudService<SourceDatabaseConnectionModel, SourceDatabaseConnectionModel>
    {
        Task<HttpResponseMessage> TestConnection(int id);
    }
}
