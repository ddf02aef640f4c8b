/*
 * Blazor page that lists statement generation batches on two tabs, open batches and batch history.
 * Both tabs load the same summaries from the StudentAccountsAPI client and split them by status
 * code into the shared _data list, so each tab shows the rows the other leaves out. Tab changes
 * and the refresh button pick the loader by activeTabIndex. Each load shows the loader, clears
 * selectedBatch and turns on paging only past 15 rows.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.StatementProcessing
{
    [Route("/studentaccounts/statementprocessing")]
    public partial class StatementGenerationProcess : ComponentBase
    {
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }
        private StatementProcessingSummaryModel selectedBatch { get; set; }
        private bool pageable { get; set; }
        private List<int?> _gridPageSizes
        {
            get
            {
                // The null entry lets the Telerik pager offer showing all rows alongside the fixed
                // sizes.
                return new List<int?>() { 15, 30, 50, 100, null};
            }

        }

        private int activeTabIndex { get; set; }

        private bool loaderVisible { get; set; }

        private string loaderText { get; set; }


        protected override async Task OnInitializedAsync()
        {
            loaderText = _loc["LOADING"];
            await RefreshBatchList();
        }



        private async Task HandleRefreshClick()
        {
            // Only indexes 0 and 1 are handled; any other index refreshes nothing.
            if (activeTabIndex == 1) // batch history
            {
                await RefreshHistoryData();
            }

            if (activeTabIndex == 0) // open batches
            {
                await RefreshBatchList();

            }
        }

        private async Task RefreshBatchList()
        {
            loaderVisible = true;
            var result = await _httpClientFactory.CreateClient("StudentAccountsAPI").GetFromJsonAsync<List<StatementProcessingSummaryModel>>("StatementGenerationProcess/Summaries");
            // Status codes O, N and P count as open; RefreshHistoryData keeps exactly the rest.
            _data = result.Where(w => w.StatusCode == "O" || w.StatusCode == "N" || w.StatusCode == "P").ToList();

            selectedBatch = null;
            // With 15 rows, paging stays off because one default page holds them all; at 16 rows,
            // paging turns on.
            pageable = _data.Count > 15;
            loaderVisible = false;
        }

        private void HandleSummaryItemClick(int id)
        {
           
            // The batch id becomes the last route segment, which the detail page reads.
            _navigationManager.NavigateTo($"/studentaccounts/statementprocessing/{id}");
        }
        private void HandleNewBatchClick()
        {
            _navigationManager.NavigateTo($"/studentaccounts/statementprocessing/new");
        }

        private async Task HandleTabIndexChanged(int tabId)
        {
            // The index is stored before loading so a later refresh reloads this same tab.
            activeTabIndex = tabId;
            if (activeTabIndex == 1) // batch history
            {
                await RefreshHistoryData();
            }


            if (activeTabIndex == 0) // open batches
            {
                await RefreshBatchList();
            }

        }



        private async Task RefreshHistoryData()
        {
            loaderVisible = true;
            var result = await _httpClientFactory.CreateClient("StudentAccountsAPI").GetFromJsonAsync<List<StatementProcessingSummaryModel>>("StatementGenerationProcess/Summaries");
            _data = result.Where(w => w.StatusCode != "O" && w.StatusCode != "N" && w.StatusCode != "P").ToList();

            selectedBatch = null;
            pageable = _data.Count > 15;
            loaderVisible = false;


        }

        [Inject]
        NavigationManager _navigationManager { get; set; }

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }


        [Inject]
        IHttpClientFactory _httpClientFactory { get; set; }

        List<StatementProcessingSummaryModel> _data { get; set; } = new List<StatementProcessingSummaryModel>();
        /// <summary>
        /// Matches the first page size option and the 15-row paging threshold.
        /// </summary>
        int pageSize { get; set; } = 15;




    }
}
