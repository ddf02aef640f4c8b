/*
 * Routed page under ReportLayout that loads one report card batch by the route id into _entity
 * when it initialises, and lets the user send those cards to students. Sending shows a loader
 * while the PUT runs, then reports the outcome through the cascaded notifier and reloads _entity
 * only on success. The page also toggles an explanation panel and navigates back to the report
 * card list.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.SPA.Shared.Layouts;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ReportCards;

[Route("/reportingtools/reportcards/{id:int}")]
[Layout(typeof(ReportLayout))]
public partial class ReportCardDetailReport : ComponentBase
{
    #region Navigation

    [Inject] NavigationManager _navigationManager { get; set; }

    #endregion

    #region Dependency injection

    [Inject] IJSRuntime JsRuntime { get; set; }
    [Inject] IHttpClientFactory _httpClientFactory { get; set; }

    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    #endregion


    #region CascadingParameters

    [CascadingParameter]
    private bool isReadonly { get; set; }

    [CascadingParameter] public NotificationComponent notifier { get; set; }

    #endregion


    #region Parameters

    [Parameter] public int id { get; set; }

    #endregion



    #region Stored Objects

    public bool IsLoaderVisible { get; set; }
    public bool IsExplanationVisible { get; set; } = true; // Starts visible by default
    public ReportCardGridModel _entity { get; set; } = new();


    #endregion

    #region Methods

    #region Initialization

    #region Refreshing Data

    public async Task RefreshData()
    {
        // Replaces _entity with a new object rather than updating it, and a non-success response
        // throws from GetFromJsonAsync, which is not caught here.
        _entity = await _httpClientFactory.CreateClient("SystemConfigurationAPI")
            .GetFromJsonAsync<ReportCardGridModel>($"BatchReport/ReportCards/{id}");
    }

    #endregion

    protected override async Task OnInitializedAsync()
    {
        await RefreshData();
    }

    #endregion

    public async Task HandleSendReportCards()
    {
        IsLoaderVisible = true;
        // Rendering here, before the await, is what makes the loader show while the request is
        // still running.
        StateHasChanged();
        var apiResponse = await _httpClientFactory.CreateClient("SystemConfigurationAPI")
            .PutAsJsonAsync($"BatchReport/ReportCards/{id}/Send", new IdRequest<int>(id));

        // The loader is cleared before the status check, so it goes away after both success and
        // failure responses.
        IsLoaderVisible = false;
        StateHasChanged();
        if (apiResponse.IsSuccessStatusCode)
        {
            notifier.ShowSuccess("Report Cards have been sent to the students");
            // Reloads so _entity shows the batch as it is after the send.
            await RefreshData();
        }
        else
        {
            notifier.ShowError("Failed to send Report Cards to students. Try again or contact support");
        }

        StateHasChanged();
    }

    public void HandleClosePage()
    {
        // forceLoad false keeps navigation inside the SPA, and replace false adds a browser
        // history entry.
        _navigationManager.NavigateTo("/reportingtools/reportcards", false, false);
    }

    public void HandleChangeExplanationVisibility()
    {
        IsExplanationVisible = !IsExplanationVisible;
        StateHasChanged();
    }

    #endregion
}
