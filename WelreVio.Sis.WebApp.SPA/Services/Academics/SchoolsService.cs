/*
 * CRUD service for schools, with one model for list and edit and no added behaviour.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class SchoolsService ( IHttpClientFactory httpClientFactory ) : CrudServiceBase<SchoolModel, SchoolModel> ( httpClientFactory ), ISchoolsService;
