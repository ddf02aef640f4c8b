/*
 * Generates transcripts in bulk for a user-built list of students and downloads each resulting PDF
 * in the browser. The user picks an official or unofficial type and removes students from the
 * selection; the batch handler then posts the selected ids to one of two endpoints. The loader is
 * shown only while that POST runs and is hidden before the response is read. The response is
 * checked at three levels (HTTP status, whole batch, each file), and every message goes through
 * the cascaded notifier.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics
{
    using WelreVio.Sis.WebApp.SPA;
    using WelreVio.Sis.WebApp.SPA.Pages.ReportTools;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
    using WelreVio.Web.Shared.Academics;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Security.Claims;
    using System.Text.Json;
    using System.Threading.Tasks;
    using Telerik.Blazor;
    using Telerik.DataSource;
    using Telerik.DataSource.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
    using WelreVio.Web.Shared.Framework;
    using Telerik.Blazor.Components;
    using WelreVio.Sis.WebApp.Shared.Models;
    using System.Data;

    public partial class BatchTranscriptReport : ComponentBase
    {
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; } = false;

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        //Student Grids
        private IEnumerable<SimpleStudentGridModel> gridSelectedItems { get; set; } = new List<SimpleStudentGridModel>();

        /// <summary>
        /// True only while the POST is in flight; both the exception path and the normal path reset
        /// it before any result is shown.
        /// </summary>
        public bool IsLoaderVisible { get; set; } = false;

        public List<SelectOptionModel> _transcriptTypes { get; set; } = new();
        /// <summary>
        /// Only the value 1 selects the official endpoint; any other value, including 2, posts to
        /// the unofficial one.
        /// </summary>
        private int _transcriptTypeSelected { get; set; } = 1;


        protected override void OnInitialized()
        {
            // The ids 1 and 2 match the check on _transcriptTypeSelected in
            // HandleBatchGenerateData.
            _transcriptTypes = new()
        {
            new SelectOptionModel{Id = 1, Name = _loc["OFFICIAL_TRANSCRIPTS"]},
            new SelectOptionModel{Id = 2, Name = _loc["UNOFFICIAL_TRANSCRRIPTS"]}
        };

            StateHasChanged();
        }

        public void RefreshData()
        {
            StateHasChanged();
        }

        public void HandleRemoveSelectedStudent(ListViewCommandEventArgs args)
        {
            var removedStudent = (SimpleStudentGridModel)args.Item;
            // Matches by Id, so every entry with the removed student's Id is dropped, duplicates
            // included, and a new list replaces the old one.
            gridSelectedItems = gridSelectedItems.Where(x => x.Id != removedStudent.Id).ToList();
            StateHasChanged();
        }

        private async Task HandleBatchGenerateData()
        {
            // The ids are taken before the request is sent; an empty selection still posts an
            // empty id list.
            var studentsIdsToGenerate = gridSelectedItems.Select(x => x.Id).ToList();
            IsLoaderVisible = true;
            StateHasChanged();

            var request = new GenerateStudentSheduleRequestModel
            {
                StudentIds = studentsIdsToGenerate,
            };

            // Disposed when the method returns, including on the early returns.
            using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            HttpResponseMessage response;
            try
            {
                if (_transcriptTypeSelected == 1)
                {
                    response = await client.PostAsJsonAsync($"BatchReport/OfficialTranscripts", request);
                }
                else
                {
                    response = await client.PostAsJsonAsync($"BatchReport/UnofficialTranscripts", request);
                }
            }
            catch (Exception ex)
            {
                // Only exceptions thrown by the POST itself are caught here; reading the body
                // later is outside this try.
                IsLoaderVisible = false;
                notifier.ShowError(ex.Message);
                StateHasChanged();
                return;
            }

            IsLoaderVisible = false;
            StateHasChanged();


            // An error status or a null result is shown as an error; the loader is already
            // hidden before the body is read.
            if (!response.IsSuccessStatusCode)
            {
                // When no reason phrase is present, the status code name is shown instead, for
                // example "InternalServerError" for a 500.
                notifier.ShowError(response.ReasonPhrase ?? response.StatusCode.ToString());
                StateHasChanged();
                return;
            }
            BatchReportResponse? responseBatch = await response.Content.ReadFromJsonAsync<BatchReportResponse?>();
            if (responseBatch == null)
            {
                notifier.ShowError(response.StatusCode.ToString());
                StateHasChanged();
                return;
            }
            // A batch-level failure shows only its message, localized by key, and downloads
            // nothing.
            if (!responseBatch!.IsSuccess)
            {
                notifier.ShowError(_loc[responseBatch!.Message ?? string.Empty]);
                StateHasChanged();
            }
            else
            {
                notifier.ShowSuccess(_loc[responseBatch!.Message ?? string.Empty]);
                // A failed item shows its own message and does not stop the loop, so the other
                // items still download.
                foreach (var data in responseBatch.Data!)
                {
                    if (!data.IsSuccess)
                    {
                        notifier.ShowError(data.Message);
                        StateHasChanged();
                    }
                    else
                    {
                        // Calls the page's saveFileBase64 script with ".pdf" appended to the name,
                        // so a FileName of "report" is saved as "report.pdf".
                        await JsRuntime.InvokeVoidAsync("saveFileBase64", data.FileName + ".pdf", data.DataBase64, data.MimeType);
                    }
                }
                StateHasChanged();
            }
        }
    }
}

#pragma warning restore 1591
