/*
 * Reads the placements report from the career services API. Unlike the other services here, it
 * does not derive from CrudServiceBase and sets up its own named client and route itself.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;

namespace WelreVio.Sis.WebApp.SPA.Services.CareerServices;

public class PlacementReportsService : IPlacementReportsService
{
    protected readonly HttpClient HttpClient;
    protected readonly string ControllerName;
    /// <summary>
    /// Key of the IHttpClientFactory named-client registration, which supplies this client's
    /// configuration, such as its base address.
    /// </summary>
    private static readonly string WebApiHttpClientName = "CareerServicesAPI";

    public PlacementReportsService(IHttpClientFactory httpClientFactory)
    {
        ControllerName = "Reports";
        HttpClient = httpClientFactory.CreateClient(WebApiHttpClientName);
    }
    public async Task<List<PlacementModel>> GetPlacementsReportAsync()
    {
        // Requests Reports/Placements relative to the client's base address. A null body yields an
        // empty list.
        var result = await HttpClient.GetFromJsonAsync<PlacementModel[]>($"{ControllerName}/Placements");
        return result == null ? [] : result.ToList();
    }
}
