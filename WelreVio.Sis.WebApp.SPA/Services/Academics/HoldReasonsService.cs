/*
 * Reads and writes hold reasons through the CRUD base. It converts the hold process names between
 * the HoldProcesses JSON string used on the wire and the HoldProcessesList used by callers:
 * decoding after a fetch, and encoding before every add or update.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

using System.Text.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class HoldReasonsService ( IHttpClientFactory httpClientFactory ) : CrudServiceBase<HoldReasonListModel, HoldReasonEditModel> ( httpClientFactory ), IHoldReasonsService
{
    public override async Task<HoldReasonEditModel?> GetAsync ( int id ) 
    {
        var item = await base.GetAsync ( id );
		MoveProcessesToArray ( item );
		return item;
    }

    public override async Task<HttpResponseMessage> AddAsync ( HoldReasonEditModel item )
    {
	    MoveProcessesToString ( item );
	    return await base.AddAsync ( item );
    }

    public override async Task<HttpResponseMessage> UpdateAsync ( HoldReasonEditModel item )
    {
	    MoveProcessesToString ( item );
	    return await base.UpdateAsync ( item );
    }
    
    private static void MoveProcessesToArray ( HoldReasonEditModel? item )
    {
	    // A null or empty string becomes an empty list, while a value such as ["A","B"] becomes a
	    // two-entry list.
	    if ( string.IsNullOrEmpty ( item!.HoldProcesses ) )
	    {
		    item.HoldProcessesList = [];
		    return;
	    }

	    item.HoldProcessesList = JsonSerializer.Deserialize<List<string>> ( item.HoldProcesses );
    }
    
    private static void MoveProcessesToString ( HoldReasonEditModel item )
    {
	    // Clearing first means an empty list is sent as an empty string rather than "[]" or a
	    // leftover value.
	    item.HoldProcesses = string.Empty;
	    if ( item.HoldProcessesList.Any () )
		    item.HoldProcesses = JsonSerializer.Serialize ( item.HoldProcessesList );
    }
}
