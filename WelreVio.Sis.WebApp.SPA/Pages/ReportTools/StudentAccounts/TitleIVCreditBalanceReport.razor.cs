/*
 * Lets a user build a list of selected students and request a batch Title IV credit balance report
 * for them as PDF files. Removing a student filters the list by Id. Generating copies the
 * remaining Ids into the report model and posts it to the named HTTP client's batch report
 * endpoint, with the loader shown only while the request is in flight. Each per-student result is
 * either reported as an error or handed to a browser-side JavaScript function that saves the file.
 */
using Blazored.LocalStorage;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;
using WelreVio.Sis.WebApp.SPA.Layout;
using WelreVio.Web.Shared.Models.Admissions;
using WelreVio.Web.Shared.Models.Common;
using WelreVio.Web.Shared.Models.Student;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Popup;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Telerik.FontIcons;
using static Telerik.FontIcons.FontIcon;


namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts
{
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/titleiv")]
    public partial class TitleIVCreditBalanceReport
    {
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [CascadingParameter]
        public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        public bool IsLoaderVisible { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Starts as an empty list so the Select in HandleBatchGenerateData has a sequence to read.
        /// Removal replaces this sequence with a new list rather than changing it in place.
        /// </summary>
        private IEnumerable<SimpleStudentGridModel> gridSelectedItems { get; set; } = new List<SimpleStudentGridModel>();

        public TitleIVCreditBalanceReportModel _entity { get; set; } = new TitleIVCreditBalanceReportModel();

        protected override void OnInitialized()
        {
            RefreshData();
        }

        public void RefreshData()
        {
            StateHasChanged();
        }

        public void HandleRemoveSelectedStudent(Telerik.Blazor.Components.ListViewCommandEventArgs args)
        {
            var itemToRemove = (SimpleStudentGridModel)args.Item;
            // Matches by Id, so every entry sharing the clicked item's Id is removed. For example,
            // if two entries both have Id 7, both disappear.
            gridSelectedItems = gridSelectedItems.Where(x => x.Id != itemToRemove.Id).ToList();
            StateHasChanged();
        }

        private async Task HandleBatchGenerateData()
        {
            var studentIds = gridSelectedItems.Select(x => x.Id).ToList();

            IsLoaderVisible = true;
            StateHasChanged();


            // If nothing is selected, the model is still posted with an empty Id list.
            _entity.StudentIds = studentIds;

            using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            HttpResponseMessage response;
            try
            {
                response = await client.PostAsJsonAsync($"BatchReport/TitleIVCreditBalance", _entity);
            }
            catch (Exception ex)
            {
                // The loader has to be hidden here as well, because the early return skips the
                // later reset.
                IsLoaderVisible = false;
                StateHasChanged();
                notifier.ShowError(ex.Message);
                return;
            }

            IsLoaderVisible = false;
            StateHasChanged();

            if (!response.IsSuccessStatusCode)
            {
                // The error body is read as plain text and shown unchanged.
                notifier.ShowError(await response.Content.ReadAsStringAsync());
                return;
            }

            BatchReportResponse result = await response.Content.ReadFromJsonAsync<BatchReportResponse>();
            // Each result is handled on its own. A failure shows its message and the loop
            // continues, so one failed student does not stop the files for the others.
            foreach (var item in result.Data)
            {
                if (!item.IsSuccess)
                {
                    notifier.ShowError(item.Message);
                    continue;
                }

                notifier.ShowSuccess(_loc["PDF_GENERATED"]);
                // ".pdf" is appended to the file name, while the base64 data and MIME type are
                // passed through unchanged.
                await JsRuntime.InvokeVoidAsync("saveFileBase64", item.FileName + ".pdf", item.DataBase64, item.MimeType);
            }

            StateHasChanged();
        }
    }
}
