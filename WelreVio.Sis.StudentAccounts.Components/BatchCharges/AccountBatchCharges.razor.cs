/*
 * Page that lists charge batches in two tabs. Open batch summaries load when the page starts, and
 * closed (history) summaries load only when the second tab is selected. Refresh reloads whichever
 * list the active tab shows, and the new and edit actions navigate to separate routes.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.StudentAccounts.Components.BatchCharges;

[Route("/studentaccounts/transactions/batchcharge")]
public partial class AccountBatchCharges
{
    [CascadingParameter] public NotificationComponent? notifier { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }
    
    [Inject] private IChargeBatchesService? _chargeBatchService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    
    private int activeTabIndex { get; set; } = 0;
    private bool pageable { set; get; }
    
    private int pageSize { get; set; } = 15;
    
    /// <summary>
    /// Built as a new list on each read. The null entry is the Telerik pager's option to show all
    /// rows.
    /// </summary>
    private List<int?> _gridPageSizes => new()
    {
        15,
        30,
        50,
        100,
        null
    };
    
    private List<BatchChargeSummaryModel>? Data { get; set; }
    /// <summary>
    /// Stays null until tab 1 is first selected.
    /// </summary>
    private List<BatchChargeSummaryModel>? HistoryData { get; set; }
    

    protected override async Task OnInitializedAsync()
    {
        await RefreshData();
    }
    

    private async Task RefreshData()
    {
        Data = (await _chargeBatchService.GetOpenBatchChargeSummariesAsync()).ToList();
    }
    private async Task RefreshHistoryData()
    {
        HistoryData = (await _chargeBatchService.GetClosedBatchChargeSummariesAsync()).ToList();
    }
    
    
    private async Task HandleTabIndexChanged(int tabId)
    {
        activeTabIndex = tabId;
        // Only the history tab reloads when selected. Returning to tab 0 keeps the summaries
        // loaded at start.
        if (tabId == 1)
        {
            await RefreshHistoryData();
        }
    }

    private void HandleNewBatchClick()
    {
        _navigationManager.NavigateTo("/studentaccounts/transactions/batchcharge/new");
    }
    private void HandleEditBatchClick(int id)
    {
        // The batch id becomes the last path segment, for example 42 gives ".../batchcharge/42".
        _navigationManager.NavigateTo($"/studentaccounts/transactions/batchcharge/{id}");
    }

    private async Task HandleRefreshClick()
    {
        // Any index other than 0 reloads the history list.
        if (activeTabIndex == 0)
            await RefreshData();
        else
            await RefreshHistoryData();
        
    }
    
    
    
}
