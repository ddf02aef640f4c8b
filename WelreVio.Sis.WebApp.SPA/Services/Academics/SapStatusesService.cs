/*
 * CRUD service for SAP statuses that uses the same model for lists and edits and relies entirely
 * on the base class.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class SapStatusesService ( IHttpClientFactory httpClientFactory ) : CrudServiceBase<SapStatusModel, SapStatusModel> ( httpClientFactory ), ISapStatusesService;
