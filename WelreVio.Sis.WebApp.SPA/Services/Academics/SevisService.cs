/*
 * Wraps the Sevis routes on the "AcademicsAPI" client, covering both configurations and I-20
 * initial reports. Configurations are read, created and replaced as plain JSON. Reports read back
 * have StringToList run on them before they are returned, and reports are written back as they
 * stand. Generating data, generating XML and downloading are PUTs with the id in both route and
 * body. Deleting can target either the whole report or only its XML.
 */
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class SevisService ( IHttpClientFactory httpClientFactory ) : ISevisService
{
	private readonly HttpClient _httpClient = httpClientFactory.CreateClient ( "AcademicsAPI" );
	private readonly string ControllerName = "Sevis";

	public async Task<SevisConfigurationModel?> GetConfigurationByIdAsync ( int id ) => 
		await _httpClient.GetFromJsonAsync<SevisConfigurationModel> ( $"{ControllerName}/Configurations/{id}" );
	
	public async Task<List<SevisConfigurationModel>?> GetConfigurationListAsync ()
	{
		return await _httpClient.GetFromJsonAsync<List<SevisConfigurationModel>> ( $"{ControllerName}/Configurations" );
	}
	
	public async Task<HttpResponseMessage> PostSevisConfigurationAsync ( SevisConfigurationModel model )
	{
		return await _httpClient.PostAsJsonAsync ( $"{ControllerName}/Configurations", model );
	}
	
	public async Task<HttpResponseMessage> PutSevisConfigurationAsync ( int id, SevisConfigurationModel model )
	{
		return await _httpClient.PutAsJsonAsync ( $"{ControllerName}/Configurations/{id}", model );
	}

	#region I-20
	
	public async Task<List<SevisI20InitialReportModel>?> GetSevisI20InitialReportListAsync ()
	{
		// StringToList runs on every report after deserialization; if the API returns null, the
		// list is returned as null without it.
		var listModels = await _httpClient.GetFromJsonAsync<List<SevisI20InitialReportModel>> ( $"{ControllerName}/I20/InitialReports" );
		listModels?.ForEach(x =>
		{
			x.StringToList();
		} );
		return listModels;
	}	
	
	public async Task<SevisI20InitialReportModel?> GetSevisI20InitialReportByIdAsync ( int id )
	{
		var model = await _httpClient.GetFromJsonAsync<SevisI20InitialReportModel> ( $"{ControllerName}/I20/InitialReports/{id}" );
		// The fetched report gets the same StringToList step as the list entries before it is
		// returned.
		model!.StringToList ();
		return model;
	}

	public async Task<HttpResponseMessage> PostSevisI20InitialReportAsync ( SevisI20InitialReportModel model ) => 
		await _httpClient.PostAsJsonAsync ( $"{ControllerName}/I20/InitialReports", model );
	
	public async Task<HttpResponseMessage> PutSevisI20InitialReportAsync ( int id, SevisI20InitialReportModel model ) => 
		await _httpClient.PutAsJsonAsync ( $"{ControllerName}/I20/InitialReports/{id}", model );

	/// <summary>
	/// The body repeats the id already present in the route.
	/// </summary>
	public async Task<HttpResponseMessage> GenerateSevisI20InitialDataAsync ( int id ) => 
		await _httpClient.PutAsJsonAsync ( $"{ControllerName}/I20/InitialReports/{id}/Generate/Data", new { id } );
	
	public async Task<HttpResponseMessage> DeleteSevisI20InitialReportAsync ( int id ) =>
		await _httpClient.DeleteAsync ( $"{ControllerName}/I20/InitialReports/{id}" );
	
	/// <summary>
	/// Removes only the XML under the report, not the report itself.
	/// </summary>
	public async Task<HttpResponseMessage> DeleteSevisI20InitialReportXMLFileAsync ( int id ) =>
		await _httpClient.DeleteAsync ( $"{ControllerName}/I20/InitialReports/{id}/XML" );
	
	public async Task<HttpResponseMessage> GenerateSevisI20InitialXMLFileAsync ( int id ) =>
		await _httpClient.PutAsJsonAsync ( $"{ControllerName}/I20/InitialReports/{id}/Generate/XML", new { id } );
	
	/// <summary>
	/// Uses PUT rather than GET and returns the raw response, so the caller reads the file content
	/// from it.
	/// </summary>
	public async Task<HttpResponseMessage> DownloadSevisI20InitialXMLFileAsync ( int id ) =>
		await _httpClient.PutAsJsonAsync ( $"{ControllerName}/I20/InitialReports/{id}/Download", new { id } );
	
	#endregion
}
