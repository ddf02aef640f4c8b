/*
 * CRUD service for SAP status types, using one model type for both list and edit and adding
 * nothing to the base behaviour.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class SapStatusTypesService ( IHttpClientFactory httpClientFactory ) : CrudServiceBase<SapStatusTypesModel, 
		SapStatusTypesModel> ( httpClientFactory ),
	ISapStatusTypesService;
