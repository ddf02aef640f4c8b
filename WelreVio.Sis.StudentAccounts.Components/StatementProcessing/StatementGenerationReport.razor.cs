/*
 * Holds the route values, services and batch summary that the card's markup reads. It loads the
 * summary once when the component starts, and the close icon returns the user to the batch's page.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.StatementProcessing;

public partial class StatementGenerationReport
{
    [Inject] NavigationManager _navigationManager { get; set; }

    [Parameter] public int BatchId { get; set; }
    [Parameter] public int StatementId { get; set; }
    [Inject] IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Begins as an empty model so the header can render before the request completes.
    /// </summary>
    private StatementProcessingSummaryModel entity { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        // The relative URI is resolved against the named client's setup. Once the request
        // completes, the loaded summary replaces the placeholder.
        entity = await _httpClientFactory.CreateClient("StudentAccountsAPI").GetFromJsonAsync<StatementProcessingSummaryModel>($"StatementGenerationProcess/Summaries/{BatchId}");
    }
    private void HandleCloseClick()
    {
        // For example, batch 42 leads to /studentaccounts/statementprocessing/42.
        _navigationManager.NavigateTo($"/studentaccounts/statementprocessing/{BatchId}");
    }
}
