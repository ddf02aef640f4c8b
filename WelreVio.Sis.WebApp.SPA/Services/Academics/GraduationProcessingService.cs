/*
 * Loads, saves and starts graduation processing records through the academics HTTP API, building
 * on the shared CRUD base. On the wire, the campus, program and status selections travel as JSON
 * strings shaped like {"Data":[...]}. The private BatchCriteriaItem wrapper turns those strings
 * into the model's id lists when records are read. StartNew builds the same wrapper to turn plain
 * id lists back into strings when a batch is created. Id 0 stands for a new record: GetAsync
 * returns a blank model for it, and SaveAsync posts it as an add.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

using System.Net.Http.Json;
using System.Text.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class GraduationProcessingService : CrudServiceBase<GraduationProcessingListModel, GraduationProcessingEditModel>, IGraduationProcessingService
{
	public GraduationProcessingService ( IHttpClientFactory httpClientFactory ) : base ( httpClientFactory )
	{
		ControllerSupportsCollections = true;
	}

	/// <summary>
	/// An id of 0 returns a fresh model without any request, so its id lists keep whatever the
	/// model's own initialisers set.
	/// </summary>
	public override async Task<GraduationProcessingEditModel?> GetAsync ( int id ) 
	{
		GraduationProcessingEditModel? item;
		if ( id == 0 )
			item = new GraduationProcessingEditModel();
		else
		{
			item = await base.GetAsync ( id );
			// The fetched record carries the criteria only as strings, so they are unpacked here
			// before any caller reads CampusIds, ProgramIds or StatusIds.
			SetupSelectionArrays ( item );
		}

		return item;
	}

	public override async Task<List<GraduationProcessingListModel>?> GetListAsync ( bool activeOnly, int? id = null )
	{
		var items = await base.GetListAsync ( activeOnly, id );
		// A null list from the base call is returned as null, and the loop then runs over an empty
		// collection.
		foreach ( var item in items ?? [] )
		{
			SetupSelectionArrays ( item );
		}

		return items;
	}
	
	/// <summary>
	/// Each string is read as a BatchCriteriaItem and its Data array is copied into a list, e.g.
	/// CampusIdString {"Data":[3,5]} gives CampusIds [3,5]. A null string gives an empty list
	/// through the default wrapper. A null model is ignored.
	/// </summary>
	private static void SetupSelectionArrays ( GraduationProcessingEditModel? model )
	{
		if ( model is null ) return;

		model.CampusIds = ( model.CampusIdString is not null 
				? JsonSerializer.Deserialize<BatchCriteriaItem> ( model.CampusIdString ) 
				: new () )
			!.Data.ToList ();

		model.ProgramIds = ( model.ProgramIdString is not null 
				? JsonSerializer.Deserialize<BatchCriteriaItem> ( model.ProgramIdString ) 
				: new () )
			!.Data.ToList ();

		model.StatusIds = ( model.StatusIdString is not null 
				? JsonSerializer.Deserialize<BatchCriteriaItem> ( model.StatusIdString ) 
				: new () )
			!.Data.ToList ();
	}

	/// <summary>
	/// Any Id above zero is treated as an existing record and updated, while 0 or a negative Id is
	/// added as new.
	/// </summary>
	public async Task<HttpResponseMessage> SaveAsync ( GraduationProcessingEditModel model )
	{
		HttpResponseMessage response;
		if ( model.Id > 0 )
			response = await UpdateAsync ( model );
		else
			response = await AddAsync ( model );

		return response;
	}
	
	/// <summary>
	/// Each id list is wrapped and serialized to {"Data":[...]}, the shape SetupSelectionArrays
	/// reads back. The three strings are posted together with the name and group id as the single
	/// entry of an items array.
	/// </summary>
	public async Task<HttpResponseMessage> StartNew ( string name, int? studentGroupId, List<int> programIds, List<int> campusIds, List<int> statusIds )
	{
		var programCriteria = new BatchCriteriaItem { Data = programIds.ToArray () };
		var campusCriteria = new BatchCriteriaItem { Data = campusIds.ToArray () };
		var statusCriteria = new BatchCriteriaItem { Data = statusIds.ToArray () };

		return await HttpClient.PostAsJsonAsync ( $"{ControllerName}/StartNew", new { items = new[] { new
		{
			name,
			studentGroupId,
			programIdString = JsonSerializer.Serialize ( programCriteria ),
			campusIdString = JsonSerializer.Serialize ( campusCriteria ),
			statusIdString = JsonSerializer.Serialize ( statusCriteria )
		} } } );
	}
	
	/// <summary>
	/// Posts with no body; the server does the work for the record named in the route.
	/// </summary>
	public async Task<HttpResponseMessage> SendNotifications ( int id ) =>
		await HttpClient.PostAsync ( $"{ControllerName}/{id}/SendNotifications", null );

	/// <summary>
	/// Like SendNotifications, this sends only the id in the route and no body.
	/// </summary>
	public async Task<HttpResponseMessage> ReevaluateAsync ( int id ) =>
		await HttpClient.PostAsync ( $"{ControllerName}/{id}/Reevaluate", null );

	private class BatchCriteriaItem
	{
		public int[] Data { get; set; } = [];
	}
}
