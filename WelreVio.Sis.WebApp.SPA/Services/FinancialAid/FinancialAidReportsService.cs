/*
 * Requests projected cash flow by fund details by posting the user's selections as JSON to the
 * reporting controller and reading back a list of student details.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class FinancialAidReportsService : IFinancialAidReportsService
{
    private readonly HttpClient _httpClient;
    private const string ControllerName = "ReportingTools";

    public FinancialAidReportsService(IHttpClientFactory httpClientFactory)
    {
        // Uses the named FinancialAidAPI client, so its base address and handlers come from that
        // client's registration.
        _httpClient = httpClientFactory.CreateClient("FinancialAidAPI");
    }


    public async Task<List<FinancialAidStudentDetails>> GetProjectedCashFlowbyFundDetails(FinancialAidCashFlowSelections projectedCashFlowSelections)
    {
        var response = await _httpClient.PostAsJsonAsync($"{ControllerName}/ProjectedCashFlowByFund", projectedCashFlowSelections);

        // A non-success status yields null instead of an exception, so callers must check the
        // result for null.
        return response.IsSuccessStatusCode
            ? await response.Content.ReadFromJsonAsync<List<FinancialAidStudentDetails>>()
            : null;
    }
}
