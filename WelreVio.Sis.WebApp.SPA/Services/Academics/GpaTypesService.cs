/*
 * Handles GPA type records through the shared CRUD base.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class GpaTypesService : CrudServiceBase<GpaTypeListModel, GpaTypeEditModel>, IGpaTypesService
{
    public GpaTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        // Switches on the base class's ControllerSupportsCollections flag at construction, before
        // any call is made.
        ControllerSupportsCollections = true;
    }
}
