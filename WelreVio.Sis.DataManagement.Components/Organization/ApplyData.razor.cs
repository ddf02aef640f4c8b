/*
 * Loads import logs with status R or Q from the "SystemConfigurationAPI" client, sorted by date
 * added, and lets the user select one by id and submit an apply request for it. selectedFile holds
 * the selection that the submit and cancel handlers act on. A successful submit clears the
 * selection, shows a success notice and reloads the list. A failed submit shows the response body
 * as the error detail.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Extensions;

namespace WelreVio.Sis.DataManagement.Components.Organization
{
    public partial class ApplyData
    {
        [Inject]
        private IHttpClientFactory httpClientFactory { get; set; }

        [CascadingParameter] public Web.Shared.Framework.NotificationComponent notifier { get; set; }

        List<FileImportLogModel> fileImportLogs { get; set; }

        private FileImportLogModel selectedFile { get; set; }

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await RefreshFileList();
        }

        private async Task HandleRefreshFilesButtonClick()
        {
            await RefreshFileList();
        }

        private async Task RefreshFileList()
        {
            var client = httpClientFactory!.CreateClient("SystemConfigurationAPI");

            // The status parameter is repeated so that both R and Q entries are requested.
            var items = await client.GetFromJsonAsync<List<FileImportLogModel>>("DataManagement/InProcess?status=R&status=Q");
            // Sorts ascending, so the oldest entry is listed first.
            fileImportLogs = items.OrderBy(o => o.DateAdded).ToList();
        }

        void HandleFileNameClick(int id)
        {
            // Leaves selectedFile null if no loaded entry has this id.
            selectedFile = fileImportLogs.FirstOrDefault(w => w.Id == id);
        }

        void HandleCancelClick()
        {
            selectedFile = null;
        }

        async Task HandleSubmitClick()
        {
            // Requires a prior selection, because selectedFile is read without a null check.
            var id = selectedFile.Id;
            var client = httpClientFactory!.CreateClient("SystemConfigurationAPI");
            var modelData = new UploadRequest { FileId = id };
            // The id is sent both in the route and in the JSON body.
            var response = await client.PutAsJsonAsync($"DataManagement/Uploads/{id}/Apply", modelData);
            if (response.IsSuccessStatusCode)
            {
                selectedFile = null;
                notifier.ShowSuccess(_loc["REQUEST_TO_APPLY_THE_FILE_SUBMITTED"]);

                await RefreshFileList();
            }
            else
            {
                var message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["REQUEST_FAILED"], message);
            }
        }

        /// <summary>
        /// Request body that serializes to an object with a single FileId property.
        /// </summary>
        private class UploadRequest
        {
            public int FileId { get; set; }
        }
    }
}
