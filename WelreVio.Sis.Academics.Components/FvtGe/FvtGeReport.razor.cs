/*
 * Lists generated reports, queues new ones from the chosen preferences, and downloads finished
 * ones as CSV files. Loading the report list and the fund list happens together in RefreshList,
 * which runs on first render, on the refresh button, and after each successful generation request.
 * Generation first copies the list-bound selections into the preference arrays and then posts
 * them. Downloads read a JSON body carrying base64 content and pass it to the browser-side
 * saveFileBase64 function.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.FvtGe
{
    public partial class FvtGeReport
    {
        [Inject] private NavigationManager _navigationManager { get; set; } = default!;
        [Inject] private IJSRuntime JsRuntime { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
        [Inject] private IFundsService _fundsService { get; set; } = default!;
        [Inject] private IFvtGeReportsService _service { get; set; } = default!;
        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = default!;
        [CascadingParameter] private bool isReadonly { get; set; } = default!;

        private TelerikGrid<FvtGeReportModel> reportsGrid { get; set; } = default!;
        private TelerikForm _form { get; set; } = default!;
        private int _pageSize { get; set; } = 15;
        /// <summary>
        /// Stays null until the first RefreshList call completes.
        /// </summary>
        private List<FvtGeReportModel> _reportsList { get; set; } = null!;
        private FvtGeReportPreferencesModel _preferences { get; set; } = new();        
        private List<FundListModel> _fundTypes { get; set; } = null!;

        /// <summary>
        /// A new list is built on each read; the trailing null entry is passed to the grid along
        /// with the numeric sizes.
        /// </summary>
        private List<int?> _gridPageSizes => new() { 15, 30, 50, 100, null };
        private SelectOptionModel[] _reportTypes = new List<SelectOptionModel>
        {
            new() { Name = "Students" },
            new() { Name = "Programs" }
        }.ToArray();

        private SelectOptionModel[] _transitionalOrStandard = new List<SelectOptionModel>
        {
            new() { Name = "Transitional", Code = "T" },
            new() { Name = "Standard", Code = "S" }
        }.ToArray();

        protected override async Task OnInitializedAsync()
        {
            await RefreshList();
        }
        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }
        
        /// <summary>
        /// Both lists are awaited one after the other and are always replaced together, so the
        /// report list and fund options come from the same refresh.
        /// </summary>
        private async Task RefreshList()
        {
            _reportsList = await _service.GetListAsync();
            var funds = await _fundsService.GetListAsync();
            // Funds with Id 1, 2 or 3 are dropped; for example, ids 1 to 5 leave only 4 and 5.
            _fundTypes = funds.Where(x => x.Id != 1 && x.Id != 2 && x.Id != 3).ToList();
        }
        private async Task DownloadReport(FvtGeReportModel item)
        {
            var httpResponse = await _service.DownloadReportAsync(item.Id);
            // The body is parsed only after the status is checked, so a failed response need not
            // be readable as the download model.
            if (httpResponse?.IsSuccessStatusCode ?? false)
            {
                var result = await httpResponse.Content.ReadFromJsonAsync<GenericDownloadFileResponseModel>();
                // A server-supplied message is used as the localization key, with a fixed key as
                // the fallback when none comes back.
                notifier.ShowSuccess(_loc[result?.Message ?? "FILE_DOWNLOADED"]);
                // The file name comes from the grid row, not from the response, and the content is
                // always saved with the text/csv type.
                await JsRuntime.InvokeVoidAsync("saveFileBase64", item.OriginalFileName, result.OutputDocument, "text/csv");
            }
            else
            {
                notifier.ShowError(_loc["FAILED_TO_DOWNLOAD_FILE"]);
            }
        }
        private async Task HandleGenerateReports()
        {
            // The form edits the List properties, but the request carries the arrays. These three
            // copies must happen before GenerateReportAsync, or the request would send whatever
            // the arrays held before.
            _preferences.InstitutionalGrantsAndScholarships = _preferences.InstitutionalGrantsAndScholarshipsList.ToArray();
            _preferences.OtherStateTribalOrPrivateGrants = _preferences.OtherStateTribalOrPrivateGrantsList.ToArray();
            _preferences.PrivateLoans = _preferences.PrivateLoansList.ToArray();

            var response = await _service.GenerateReportAsync(_preferences);
            // Only 200 and 201 count as success; any other status, such as 202, takes the error
            // branch.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowInfo(_loc["REPORT_IS_BEING_GENERATED_IT_COULD_TAKE_SEVERAL_MINUTES"]);
                await RefreshList();
            }
            else
            {
                // The raw response body is shown as the error detail.
                notifier.ShowError(_loc["REPORT_GENERATION_FAILED"], await response.Content.ReadAsStringAsync());
            }
        }        
    }
}
