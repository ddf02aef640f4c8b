/*
 * Shows a revenue recognition summary for the batch id in the route, loaded from the
 * StudentAccountsAPI client. Close returns to that batch's page.
 */
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.StudentAccounts.Components.RevenueRecognition;

[Route("/studentaccounts/revenuerecognition/{BatchId:int}/report")]
public partial class RevenueRecognitionReport
{
    [Parameter]
    public int BatchId { get; set; }

    /// <summary>
    /// Starts as an empty model so the markup can render before the fetch finishes.
    /// </summary>
    private RevenueRecognitionSummaryModel entity { get; set; } = new RevenueRecognitionSummaryModel();

    protected override async Task OnInitializedAsync()
    {
        var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");
        // GetFromJsonAsync throws on a non-success status, and a JSON null body returns null; in
        // either case the empty model is kept.
        try
        {
            entity = await httpClient.GetFromJsonAsync<RevenueRecognitionSummaryModel>($"RevenueRecognitionProcess/Summaries/{BatchId}")
                ?? new RevenueRecognitionSummaryModel();
        }
        catch (HttpRequestException)
        {
            entity = new RevenueRecognitionSummaryModel();
        }
    }

    private void HandleCloseClick()
    {
        // Drops the /report suffix; false means no forced full page reload.
        _navigationManager.NavigateTo($"/studentaccounts/revenuerecognition/{BatchId}", false);
    }
}
