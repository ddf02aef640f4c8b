/*
 * Handles grade level records through the shared CRUD base, with separate list and edit models and
 * no behaviour of its own.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class GradeLevelsService : CrudServiceBase<GradeLevelListModel, GradeLevelEditModel>, IGradeLevelsService
{
    public GradeLevelsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
}
