/*
 * Grid component that lists report card detail rows for one batch (Id), filtered by StatusId,
 * fetched once when the component initialises. After each load it invokes the parent's
 * HandleRefreshData callback so the parent can reload its own data. Row actions open a student's
 * summary or documentation request page in a new browser tab through JS interop.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ReportCards;

public partial class ReportCardDetailsGrid : ComponentBase
{
    #region Dependency Injection

    [Inject] IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] IJSRuntime JsRuntime { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc {get; set;}

    #endregion

    #region CascadingParameters

    [CascadingParameter]
    private bool isReadonly { get; set; }

    #endregion


    #region Parameters

    [Parameter] public int Id { get; set; }
    [Parameter] public int StatusId { get; set; }
    [Parameter] public EventCallback HandleRefreshData { get; set; }

    #endregion


    #region References

    private TelerikGrid<ReportCardDetailsGridModel> _gridRef { get; set; }

    #endregion

    async Task HandleNameGridClick(int id)
    {
        var url = $"/students/{id}/summary";
        // Calls the browser's window.open with "_blank", so the page opens in a new tab and this
        // grid stays loaded; the id here is the clicked row's student id.
        await JsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    #region Stored Objects

    private List<ReportCardDetailsGridModel> _data { get; set; } = new();


    #endregion

    #region Methods

    #region Initialization

    protected override async Task OnInitializedAsync()
    {
        await RefreshLists();
    }

    #endregion

    private async Task RefreshLists()
    {
        // Replaces the whole list; Id and StatusId must already be set, so this relies on
        // parameters being assigned before OnInitializedAsync.
        _data =
            await _httpClientFactory.CreateClient("SystemConfigurationAPI")
                .GetFromJsonAsync<List<ReportCardDetailsGridModel>>(
                    $"BatchReport/ReportCards/{Id}/Statuses/{StatusId}/Details");

        // Invoking an EventCallback the parent did not set does nothing, so the grid also works
        // without a parent handler.
        await HandleRefreshData.InvokeAsync();
        StateHasChanged();
    }

    public async Task HandleViewDocumentationRequest(ReportCardDetailsGridModel item)
    {
        var url = $"/students/{item.StudentId}/documentrequests/{item.DocumentationRequestId}";
        await JsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    #endregion
}
