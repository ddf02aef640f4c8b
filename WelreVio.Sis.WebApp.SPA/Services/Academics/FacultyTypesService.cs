/*
 * Handles faculty type records through the shared CRUD base, with separate list and edit models
 * and nothing beyond the constructor.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class FacultyTypesService : CrudServiceBase<FacultyTypeListModel, FacultyTypeEditModel>, IFacultyTypesService
{
    public FacultyTypesService(IHttpClientFactory httpClientFactory)
        : base(httpClientFactory)
    {}
}
