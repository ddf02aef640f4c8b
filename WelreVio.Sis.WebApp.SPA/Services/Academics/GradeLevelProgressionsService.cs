/*
 * Handles grade level progression records through the shared CRUD base, with separate list and
 * edit models and nothing beyond the constructor.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class GradeLevelProgressionsService : CrudServiceBase<GradeLevelProgressionListModel, GradeLevelProgressionEditModel>, IGradeLevelProgressionsService
{
    public GradeLevelProgressionsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
}
