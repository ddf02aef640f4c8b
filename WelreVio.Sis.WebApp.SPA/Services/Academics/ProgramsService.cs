/*
 * Program CRUD service that, after each list fetch, gives every program a display label made from
 * its name and code.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class ProgramsService : CrudServiceBase<ProgramListModel, ProgramEditModel>, IProgramsService
{
	public ProgramsService ( IHttpClientFactory httpClientFactory ) : base ( httpClientFactory )
	{
		ControllerSupportsCollections = true;
	}

	public override async Task<List<ProgramListModel>?> GetListAsync ( bool activeOnly, int? id = null )
	{
		var items = await base.GetListAsync ( activeOnly, id );
		// A program with Name "Nursing" and Code "RN" gets DisplayName "Nursing [RN]"; a null list
		// passes through unchanged.
		foreach ( var item in items ?? [] )
			item.DisplayName = $"{item.Name} [{item.Code}]";
		
		return items;
	}
}
