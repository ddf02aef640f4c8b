/*
 * Blazor page that lists general ledger export batches fetched from the StudentAccountsAPI
 * summaries endpoint and lets the user open, create or review exceptions for them. Tab 0 keeps
 * batches whose status code is O, N or P, and tab 1 keeps every other status. Both tabs reload the
 * same endpoint and filter the result on the client into the shared _data list. Picking a batch's
 * exceptions sets showExceptions, resolving them swaps to showAccountsMap, and returning clears
 * both flags. Summary and new-batch clicks navigate away to sibling routes.
 */
using WelreVio.Sis.Application.Dtos.StudentAccounts;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using WelreVio.Sis.Application.Dtos.Records;
using System.Net.Http;
using Telerik.FontIcons;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.StudentAccounts.Components.GeneralLedgerExport
{
    [Route("/studentaccounts/glexport")]
    public partial class GLExportProcess : IDisposable
    {
        [CascadingParameter] private bool isReadonly { get; set; }
        [CascadingParameter] public NotificationComponent? notifier { get; set; }
        List<GeneralLedgerExportSummaryModel> _data { get; set; } = new List<GeneralLedgerExportSummaryModel>();
        List<GeneralLedgerExportDetailModel> _detailData { get; set; } = new List<GeneralLedgerExportDetailModel > ();
        List<GeneralLedgerExportStudentDetailModel> _studentDetailData { get; set; } = new List<GeneralLedgerExportStudentDetailModel>();
        private bool showExceptions { get; set; } = false;
        private bool showAccountsMap { get; set; } = false;
        private GeneralLedgerExportSummaryModel _selectedBatch { get; set; }
        private TelerikTabStrip _detailTabStripRef { get; set; }
        private int _selectedId { get; set; }
        private int activeTabIndex { get; set; }
        private bool pageable { get; set; } = false;
        GeneralLedgerExportSummaryModel selectedBatch { get; set; } = new GeneralLedgerExportSummaryModel();
        private int pageSize { get; set; } = 10;
        /// <summary>
        /// Page-size choices offered to the grid. A new list is built on every read, and the null
        /// entry is one of the options.
        /// </summary>
        private List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?>() { 10, 15, 30, 50, 100, null };
            }
        }

        [Inject] private NavigationManager _navigationManager { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// Dispose cancels this token source only when it has been assigned.
        /// </summary>
        CancellationTokenSource? cts;

        protected override async Task OnInitializedAsync()
        {
            // Fill initial Batch-list data
            await RefreshBatchList();
        }

        private async Task HandleRefreshClick()
        {
            // Call refresh based on the tab selected
            if (activeTabIndex == 1)
            {
                await RefreshHistoryData();
            }

            if (activeTabIndex == 0)
            {
                await RefreshBatchList();
            }
        }
        protected async Task RefreshBatchList()
        {
            // The named client supplies the API base address, so the relative path resolves
            // against it.
            var client = _httpClientFactory.CreateClient("StudentAccountsAPI");
            var list = await client.GetFromJsonAsync<List<GeneralLedgerExportSummaryModel>>("GeneralLedgerExportProcess/Summaries");
            //Narrow down batches with exceptions status (O, N, and P) 
            _data = list.Where(w => w.StatusCode == "O" || w.StatusCode == "N"  || w.StatusCode == "P").ToList();
            //remove selected batch from previous exceptions batch access
            selectedBatch = null;
            // Paging turns on only above ten rows. For example, 11 batches enables the pager,
            // while 10 shows them all on one page, matching the default pageSize.
            pageable = _data.Count > 10;
        }
        protected async Task RefreshHistoryData()
        {
            var client = _httpClientFactory.CreateClient("StudentAccountsAPI");
            var list = await client.GetFromJsonAsync<List<GeneralLedgerExportSummaryModel>>("GeneralLedgerExportProcess/Summaries");
            //remove exceptions status (O, N, and P) for History tab
            _data = list.Where(w => w.StatusCode != "O" && w.StatusCode != "N" && w.StatusCode != "P").ToList();
            //remove selected batch from previous exceptions batch access
            selectedBatch = null;
            pageable = _data.Count > 10;
        }

        private void HandleExceptionsItemClick(int id)
        {
            // Searches only the rows loaded for the current tab. If no row has the id, the result
            // is null, yet the exceptions view is still flagged to show.
            _selectedBatch = _data.Where(w => w.GeneralLedgerExportResultSummaryId == id).FirstOrDefault();
            showExceptions = true;
        }
        private void HandleSummaryItemClick(int id)
        {
            _navigationManager.NavigateTo($"/studentaccounts/glexport/{id}");
        }
        private void HandleNewBatchClick()
        {
            _navigationManager.NavigateTo($"/studentaccounts/glexport/new");
        }

        public void Dispose()
        {
            if (cts != null)
            {
                cts.Cancel();
                cts.Dispose();
            }
        }

        private async Task HandleTabIndexChanged(int tabId)
        {
            // The index is stored before reloading so that a later refresh click reloads the same
            // tab.
            this.activeTabIndex = tabId;

            if (activeTabIndex == 1)
            {
                await RefreshHistoryData();
            }

            if (activeTabIndex == 0)
            {
                await RefreshBatchList();
            }
        }

        private void HandleReturnButtonClick()
        {
            showAccountsMap = false;
            showExceptions = false;

        }
        /// <summary>
        /// The flags are switched so that at most one of the two detail views is flagged at a time.
        /// </summary>
        private void HandleResolveExceptionsClick()
        {
            showExceptions = false;
            showAccountsMap = true;
        }
    }
}
