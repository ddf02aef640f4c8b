/*
 * Uploads a file of charges into an existing charge batch and reports the outcome. On
 * initialization it loads the batch summary for the route's batchId and then requests an access
 * token. Choosing a file records it and builds its label. Uploading reopens that file, wraps it as
 * a multipart part, and sends it through the charge batch service. The result goes to the cascaded
 * notifier, and on success the file input state is reset.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.FontIcons;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Extensions;

namespace WelreVio.Sis.StudentAccounts.Components.BatchCharges
{
    [Route("/studentaccounts/transactions/batchcharge/{batchId:int}/fileimport")]
    public partial class AccountBatchChargeImportFile
    {
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// When no cascading bool is supplied, this stays false.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; } = false;
        [Parameter] public int batchId { get; set; }
        /// <summary>
        /// Starts as an empty model so the page has a non-null summary before RefreshData finishes.
        /// </summary>
        public BatchChargeSummaryModel batchInfo { get; set; } = new BatchChargeSummaryModel();

        private string _uploadUrl { get; set; }
        private string _bearerToken { get; set; }
        [Inject] IAccessTokenProvider TokenProvider { get; set; }

        [Inject] IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] IApplicantsService _applicantService { get; set; }
        [Inject] IChargeBatchesService _chargeBatchService { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        InputFile DocumentFileUpload { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // This must finish first because the upload sends batchInfo.Id from this summary, not
            // the route's batchId.
            await RefreshData();

            var tokenResult = await TokenProvider.RequestAccessToken();
            // If no token can be obtained, _bearerToken stays null.
            if (tokenResult.TryGetToken(out var token))
            {
                _bearerToken = "Bearer " + token.Value;
            }
            _uploadUrl = "import-files/charge-batches";
        }

        private async Task RefreshData()
        {
            batchInfo = await _chargeBatchService.GetBatchChargeSummaryDetailsAsync(batchId);
        }

        void HandleReturnButtonClick()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        private Guid _inputFileId = Guid.NewGuid();

        private string _fileLabel { get; set; }

        private IBrowserFile _file;
        private Stream _jsImageStream;
        private UploadChargesResultModel uploadResult { get; set; }
        /// <summary>
        /// Set only after a successful upload and reset at the start of each attempt.
        /// </summary>
        private bool uploadComplete { get; set; } = false;

        private void HandleInputFileChange(InputFileChangeEventArgs e)
        {
            this._file = e.File;
            // A file larger than 10,240,000 bytes makes OpenReadStream throw here, at selection
            // time, before the larger upload limit below is ever reached.
            this._jsImageStream = this._file.OpenReadStream(maxAllowedSize: 10240000);
            this._fileLabel = this._file.Name + " (" + _file.ContentType + ")";
        }

        private async Task OnUploadFileHandler()
        {
            uploadComplete = false;
            uploadResult = null;
            // 1024 * 1024 * 15 = 15,728,640 bytes.
            var maxFileSize = 1024 * 1024 * 15; //15 Mb file upload max

            // Requires a prior selection, since _file is assigned only by HandleInputFileChange.
            var fileContent = new StreamContent(this._file.OpenReadStream(maxFileSize));
            fileContent.Headers.ContentType = new MediaTypeHeaderValue(_file.ContentType);

            // The part name is written with its quotes, so the form field is named files.
            // Disposing content at the end of the method also disposes fileContent.
            using var content = new MultipartFormDataContent
                    {
                        { fileContent, "\"files\"", _file.Name }
                    };

            var uploadResponse = await _chargeBatchService.UploadChargesFileAsync(batchInfo.Id, content);

            // The body is read as this JSON model only on success; a refusal's body, whatever its
            // format, becomes the failed result's message.
            uploadResult = uploadResponse.IsSuccessStatusCode ? await uploadResponse.Content.ReadFromJsonAsync<UploadChargesResultModel>() : new UploadChargesResultModel { Message = await uploadResponse.Content.ReadAsStringAsync() };
            // Re-renders with uploadResult before the notification is shown.
            StateHasChanged();

            if (uploadResult.IsSuccess) {
                notifier.ShowSuccess(_loc["CHARGES_FILE_IMPORTED"]); 
                // Clearing runs before uploadComplete is set, so the reset input and the completed
                // flag appear together.
                OnClearUploadHandler();
                uploadComplete = true;
            }
            else notifier.ShowError(_loc["CHARGES_FILE_FAILED_TO_UPLOAD"], uploadResult.Message);
        }

        /// <summary>
        /// Gives the input a fresh id and empties the label, but _file and its earlier stream are
        /// left as they are.
        /// </summary>
        private void OnClearUploadHandler()
        {
            DocumentFileUpload = new InputFile();
            _inputFileId = Guid.NewGuid();
            _fileLabel = string.Empty;
        }
    }
}
