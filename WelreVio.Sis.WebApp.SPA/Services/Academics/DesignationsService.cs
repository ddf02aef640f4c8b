/*
 * Handles designation records through the shared CRUD base, using DesignationModel as both list
 * and edit type, with no members of its own.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class DesignationsService : CrudServiceBase<DesignationModel, DesignationModel>, IDesignationsService
{
    public DesignationsService(IHttpClientFactory httpClientFactory)
        : base(httpClientFactory) 

    { }
}
