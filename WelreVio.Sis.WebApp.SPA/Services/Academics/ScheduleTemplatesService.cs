/*
 * CRUD service for schedule templates that keeps the base behaviour except for updates.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class ScheduleTemplatesService ( IHttpClientFactory httpClientFactory ) : CrudServiceBase<ScheduleTemplateListModel, 
	ScheduleTemplateEditModel> ( httpClientFactory ), IScheduleTemplatesService
{
	/// <summary>
	/// Sends the whole model as a PUT to {ControllerName}/{model.Id}, replacing the base update
	/// with this route and body.
	/// </summary>
	public override async Task<HttpResponseMessage> UpdateAsync ( ScheduleTemplateEditModel model ) => 
		await HttpClient.PutAsJsonAsync ( $"{ControllerName}/{model.Id}", model );
}
