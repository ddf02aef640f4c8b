/*
 * Loads registration billing batch summaries from the StudentAccountsAPI client and shows them on
 * two tabs: tab 0 lists batches whose status code is O, N, P or E, and tab 1 lists a history of
 * every batch whose code is not O, N or P. Both tabs fetch the same Summaries endpoint and filter
 * the result client-side into the shared `_data` list, which also resets `selectedBatch` and
 * recomputes paging. Row clicks and the new-batch button leave the page by navigation rather than
 * loading data here.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.ClientModels;
using WelreVio.Web.Shared.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.RegistrationBilling
{
    [Route("/studentaccounts/registrationbilling")]
    public partial class RegistrationBillingProcess : ComponentBase
    {
        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        IHttpClientFactory _httpClientFactory { get; set; }

        [CascadingParameter]
        public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        private List<RegistrationBillingSummaryModel> _data { get; set; } = new List<RegistrationBillingSummaryModel>();

        private RegistrationBillingSummaryModel selectedBatch { get; set; }

        private int pageSize { get; set; } = 15;
        private bool pageable { get; set; }


        /// <summary>
        /// Built anew on each read; the null entry is passed to the grid's page-size choices
        /// alongside the fixed sizes.
        /// </summary>
        private List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?>()
                    {
                        15, 30, 50, 100, null
                    };
            }
        }




        private int activeTabIndex { get; set; }

        private bool loaderVisible { get; set; }
        private string loaderText { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Set before the first fetch so the loader has its text while the initial batch list
            // loads.
            loaderText = _loc["LOADING"];
            await RefreshBatchList();
        }

        private async Task HandleRefreshClick()
        {
            // Only the tab currently shown is reloaded; an index other than 0 or 1 reloads
            // nothing.
            if (activeTabIndex == 1)
            {
                await RefreshHistoryData();
            }
            if (activeTabIndex == 0)
            {
                await RefreshBatchList();
            }
        }

        private async Task RefreshBatchList()
        {
            loaderVisible = true;
            HttpClient _client = _httpClientFactory.CreateClient("StudentAccountsAPI");
            var models = await _client.GetFromJsonAsync<List<RegistrationBillingSummaryModel>>($"RegistrationBillingProcess/Summaries");
            // The batch tab keeps only the O, N, P and E status codes; every other summary is
            // dropped here.
            _data = models.Where(w => w.StatusCode == "O" || w.StatusCode == "N" || w.StatusCode =="P" || w.StatusCode == "E" ).ToList();
            // Rows were just replaced, so any previous selection is cleared.
            selectedBatch = null;
            // Paging turns on only above the default page size: 16 rows enable the pager, while 15
            // or fewer show on one page.
            pageable = _data.Count() > 15;
            loaderVisible = false;
        }

        private void HandleSummaryItemClick(int id)
        {
            _navigationManager.NavigateTo($"/studentaccounts/registrationbilling/{id}");
        }

        private void HandleNewBatchClick()
        {
            _navigationManager.NavigateTo($"/studentaccounts/registrationbilling/new");
        }

        private async Task HandleTabIndexChanged(int tabId)
        {
            // Stored before the reload so that a later refresh click targets this same tab.
            activeTabIndex = tabId;

            if (activeTabIndex == 1)
            {
                await RefreshHistoryData();
            }
            if (activeTabIndex == 0)
            {
                await RefreshBatchList();
            }
        }

        private async Task RefreshHistoryData()
        {
            loaderVisible = true;
            HttpClient _client = _httpClientFactory.CreateClient("StudentAccountsAPI");
            var models = await _client.GetFromJsonAsync<List<RegistrationBillingSummaryModel>>($"RegistrationBillingProcess/Summaries");
            // History keeps every status code other than O, N and P, so codes outside those three
            // all land on this tab.
            _data = models.Where(w => w.StatusCode != "O" && w.StatusCode != "N" && w.StatusCode != "P").ToList();
            selectedBatch = null;
            pageable = _data.Count() > 15;
            loaderVisible = false;
        }
    }
}
