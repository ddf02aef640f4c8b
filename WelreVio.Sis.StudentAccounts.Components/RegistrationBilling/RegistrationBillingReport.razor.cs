/*
 * Routed report page for one billing batch. On initialization it fetches that batch's summary as
 * JSON from the StudentAccountsAPI named client, using BatchId taken from the route.
 * HandleCloseClick navigates back to the batch's own page, which is the same path without the
 * report segment.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.StudentAccounts.Components.RegistrationBilling;

[Route("/studentaccounts/registrationbilling/{BatchId:int}/report")]
public partial class RegistrationBillingReport
{
    /// <summary>
    /// Filled from the route; the int constraint means only numeric segments match this page.
    /// </summary>
    [Parameter] public int BatchId { get; set; }

    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Starts as an empty model, so the page has an object to render while the request is still
    /// pending.
    /// </summary>
    private RegistrationBillingSummaryModel entity { get; set; } = new RegistrationBillingSummaryModel();

    protected override async Task OnInitializedAsync()
    {
        var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");
        this.entity = await httpClient.GetFromJsonAsync<RegistrationBillingSummaryModel>($"RegistrationBillingProcess/Summaries/{BatchId}");
    }

    private void HandleCloseClick()
    {
        _navigationManager.NavigateTo($"/studentaccounts/registrationbilling/{BatchId}");
    }
}
