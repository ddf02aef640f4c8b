/*
 * Creates a new import batch: the user picks an entity type and a file, and the file is posted as
 * multipart form data to the batch import service. Initialization requests an access token for a
 * bearer header and loads the entity-type options. HandleInputFileChange holds the chosen file in
 * _file until OnUploadFileHandler sends it. A successful import shows a notice, clears the input
 * and goes up one page level, while any failure passes the server's message to the cascaded
 * notifier.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Telerik.Blazor;
using Microsoft.AspNetCore.Components.Forms;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Extensions;

namespace WelreVio.Sis.WebApp.SPA.Pages.DataManagement
{
    [Route("/datamanagement/new")]
    public partial class DataManagementNewBatch
    {
        /// <summary>
        /// Set by HandleInputFileChange and read by OnUploadFileHandler; it stays null until a file
        /// is chosen.
        /// </summary>
        private IBrowserFile? _file;
        private System.IO.Stream? _jsImageStream;

        [Parameter]
        public int batchId { get; set; }
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        [CascadingParameter]
        bool isReadonly { get; set; }
        string _uploadUrl { get; set; }
        /// <summary>
        /// Holds "Bearer " plus the token, or stays empty if no token was obtained.
        /// </summary>
        string _bearerToken { get; set; } = string.Empty;
        /// <summary>
        /// Its Id and EntityTypeId are the values the upload sends with the file.
        /// </summary>
        public BatchProcessModel batchInfo { get; set; } = new BatchProcessModel();
        List<SelectOptionModel> _entityTypes { get; set; } = new List<SelectOptionModel>();

        InputFile? DocumentFileUpload { get; set; }

        protected override async Task OnInitializedAsync()
        {
            AccessTokenResult accessTokenResult = await TokenProvider.RequestAccessToken();
            if (accessTokenResult.TryGetToken(out var token))
            {
                _bearerToken = "Bearer " + token.Value;
            }

            _entityTypes = _lists.GetEntityTypesList();
            _uploadUrl = "import-files/payment-batches";
        }

        private void HandleReturnButtonClick()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        private UploadPaymentsResultModel? uploadResult { get; set; }
        private bool uploadComplete { get; set; } = false;


        private async Task OnUploadFileHandler()
        {
            // Reset first so the result of an earlier attempt is not shown while this one runs.
            uploadComplete = false;
            uploadResult = null;
            if (_file == null)
            {
                notifier.ShowError(_loc["FILE_FAILED_TO_UPLOAD"], "No file selected.");
                return;
            }
            // 15 × 1024 × 1024 bytes, the size limit passed to OpenReadStream.
            var maxAllowedBytes = 15728640; // 15MB
            var content = new StreamContent(_file.OpenReadStream(maxAllowedBytes));
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(_file.ContentType);
            // The part name is written with literal quote marks around files, and the part keeps
            // the browser's file name.
            using var formData = new MultipartFormDataContent
            {
                { content, "\"files\"", _file.Name}
            };

            var response = await _service.ImportFileAsync(batchInfo.Id, batchInfo.EntityTypeId, formData);
            StateHasChanged();
            //Handle file response
            if (response.IsSuccessStatusCode)
            {
                // A success status can still carry a failed import; IsSuccess in the body decides
                // which notice is shown.
                uploadResult = await response.Content.ReadFromJsonAsync<UploadPaymentsResultModel>();
                if (uploadResult.IsSuccess)
                {
                    notifier.ShowSuccess(_loc["FILE_IMPORTED"]);
                    // The selection is cleared before leaving, and uploadComplete is set only on
                    // this path.
                    OnClearUploadHandler();
                    uploadComplete = true;
                    _navigationManager.NavigateUpOneLevel();
                }
                else
                {
                    notifier.ShowError(_loc["FILE_FAILED_TO_UPLOAD"], uploadResult?.Message!);
                }
            }
            else
            {
                // For a non-success status, the raw response body becomes the error detail instead
                // of a parsed model.
                var responseContent = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FILE_FAILED_TO_UPLOAD"], responseContent);
            }
        }

        /// <summary>
        /// Clear InputFile field to prepare for next file upload.
        /// </summary>
        private void OnClearUploadHandler()
        {
            DocumentFileUpload = new InputFile();
            // A fresh Guid is issued on every clear, and the empty label removes the shown file
            // name.
            _inputFileId = Guid.NewGuid();
            _fileLabel = string.Empty;
        }

        //Handle Document File Upload

        System.Guid _inputFileId = Guid.NewGuid();
        [Inject] private IAccessTokenProvider TokenProvider { get; set; }
        [Inject] private ISystemConfigurationConstantLists _lists { get; set; } = default!;
        [Inject] private IBatchImportService _service { get; set; } = default!;
        [Inject] NavigationManager _navigationManager { get; set; }


        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        string? _fileLabel { get; set; }
        private void HandleInputFileChange(InputFileChangeEventArgs e)
        {
            _file = e.File;
            // Opens its own stream with a separate size limit as soon as a file is picked; the
            // upload opens a new stream from _file instead of reusing this one.
            _jsImageStream = _file.OpenReadStream(maxAllowedSize: 10240000);
            // For example, report.csv of type text/csv is shown as "report.csv (text/csv)".
            _fileLabel = _file.Name + " (" + _file.ContentType + ")";
        }
    }
}
