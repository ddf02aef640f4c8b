/*
 * Releases several student holds in one PUT to Holds/0/Batch on the "AcademicsAPI" client. The
 * body carries the release details and the hold ids side by side, and the route uses a fixed 0 in
 * place of a single id.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class HoldsService ( IHttpClientFactory httpClientFactory ) : IHoldsService
{
	private readonly HttpClient _httpClient = httpClientFactory.CreateClient ( "AcademicsAPI" );
	
	public async Task<HttpResponseMessage> BatchReleaseHold ( List<int> holdIds, StudentHoldReleaseModel model ) =>
		await _httpClient.PutAsJsonAsync ( $"Holds/0/Batch", new { model, holdIds } );
}
