/*
 * Backs a Blazor page for viewing, creating and editing one document record for a person, together
 * with its reviews and an attached file. Initialization loads the user profile, the
 * signing-provider info, the status list and the document, or a blank one when documentId is 0.
 * The file can come from a local upload or from a signed document picked in the provider search.
 * Two flags, kept mutually exclusive by every setter, record which source is pending, and nothing
 * is sent until SaveItem. SaveItem writes the record first, then posts unsaved reviews and the
 * pending file, and only if every step succeeds does it reload and navigate up one level.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using static WelreVio.Sis.WebApp.Shared.Extensions.NavigationManagerExtensions;
using IPeopleService = WelreVio.Sis.WebApp.Shared.Services.DocumentManagement.IPeopleService;

namespace WelreVio.Sis.DocumentManagement.Components.Documents
{
    [Route("/{moduleName}/{processName}/documentmanagement/{documentId:int}")]
    public partial class DocumentDetails
    {
        [Inject] private INewLeafIntegrationService _newLeadIntegrationService { get; set; } = null!;
        [Inject] private IIntegrationSectionsService _integrationService { get; set; } = null!;
        [Inject] private IUserProfileService _userProfileService { get; set; } = null!;
        [Inject] private IJSRuntime _jsRuntime { get; set; } = null!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        [Inject] private IDocumentDefinitionsService _documentDefinitionService { get; set; } = null!;
        [Inject] private IDocumentsService _documentService { get; set; } = null!;
        [Inject] private IPeopleService _peopleService { get; set; } = null!;
        [Inject] private NavigationManager _navigationManager { get; set; } = null!;

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        [Parameter] public string moduleName { get; set; } = null!;
        [Parameter] public string processName { get; set; } = null!;

        [Parameter] public int documentId { get; set; }

        [Parameter] public int personId { get; set; }

        [Parameter] public int entityId { get; set; }

        [Parameter] public EventCallback<int> OnSaved { get; set; }

        [Parameter] public int? studentId { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; } = false;

        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = null!;

        private List<DocumentDefinitionListModel> documentList { get; set; } = new List<DocumentDefinitionListModel>();

        private List<ReferenceItemModel> documentStatusList { get; set; } = new List<ReferenceItemModel>();

        private DocumentModel entity { get; set; } = new DocumentModel();

        private List<DocumentReviewModel> documentReviews { get; set; } = new List<DocumentReviewModel>();
        private IEnumerable<DocumentReviewModel> documentReviewSelectedItems { get; set; } = Enumerable.Empty<DocumentReviewModel>();
        private DocumentReviewModel selectedReview { get; set; } = null!;
        /// <summary>
        /// Column span for the review notes: 2 when the loaded document's AcceptanceMethod is "R",
        /// otherwise 1.
        /// </summary>
        int notesColSpan { get; set; } = 1;
        private InputFile DocumentFileUpload { get; set; } = null!;
        private TelerikGrid<SignedDocumentSearchResultModel> documentsGrid { get; set; } = null!;

        private UserProfileModel profile { get; set; } = new UserProfileModel();


        private List<int?> _gridPageSizes => new()
        { 15, 30, 50, 100 };

        private string _imageClass { get; set; } = null!;

        private string _fileLabel { get; set; } = null!;

        private byte[] _fileContent { get; set; } = null!;

        /// <summary>
        /// Set when a local file is picked; uploaded from _file by SaveItem.
        /// </summary>
        private bool _imageChanged { get; set; } = false;
        /// <summary>
        /// Set when a signed document is picked in the provider search; its bytes are fetched from
        /// the provider only during SaveItem.
        /// </summary>
        private bool _imageChangedSigner { get; set; } = false;
        private SignedDocumentSearchResultModel _documentSelectedSigner { get; set; } = null!;


        private bool imageViewVisible { get; set; } = false;
        private bool browseDocumentProviderViewVisible { get; set; } = false;
        private bool pdfPreviewViewVisible { get; set; } = false;
        private List<IntegrationPreferenceModel> _signProviderInfo { get; set; } = null!;

        bool _searchingDocumentProvider { get; set; } = false;

        public TelerikPdfViewer pdfViewerRef { get; set; } = null!;
        private string _documentTitle { get; set; } = string.Empty;
        private List<SignedDocumentSearchResultModel> _signedDocumentsSearchResults { get; set; } = new List<SignedDocumentSearchResultModel>();

        List<SelectOptionModel> simpleOptions = new List<SelectOptionModel>();

        private TelerikForm _documentForm { get; set; } = new TelerikForm();

        private void HandleCellUpdate(GridCommandEventArgs args)
        {
            var item = args.Item;
        }

        protected override async Task OnInitializedAsync()
        {
            // The profile is kept because HandleAddReviewClick stamps new reviews with its Id and
            // FullName.
            profile = await _userProfileService.GetProfileAsync();

            string refItemUrl = "DocumentStatuses";
            // The named client is disposed when this method returns, so it serves only the status
            // lookup below.
            using var client = _httpClientFactory.CreateClient("DocumentManagementAPI");
            _signProviderInfo = await _documentService.GetProviderInfo();
            documentStatusList = await client.GetFromJsonAsync<List<ReferenceItemModel>>(refItemUrl);

            // Must run before the definition list is loaded, because that call passes the loaded
            // entity's DocumentDefinitionId.
            await ReloadEntity();

            documentList = await _documentDefinitionService.GetListAsync(true, entity.DocumentDefinitionId);

            // Yes/No choices map to the ids 1 and 0.
            simpleOptions = new List<SelectOptionModel>()
            {
                new SelectOptionModel() { Id = 1, Name = _loc["YES"] },
                new SelectOptionModel() { Id = 0, Name = _loc["NO"] },
            };

            _fileLabel = _loc["SELECT_FILE"];
            // Starts with the required-status marker hidden (CSS display "none") until a status
            // change or a file removal shows it.
            requiredClass = "none";
        }

        private void OnDocumentDefinitionChange(object value)
        {
            // The value must be a boxed int; any other type makes the cast throw.
            int documentDefinitionId = (int)value;

            if (documentDefinitionId > 0)
            {
                DocumentDefinitionListModel documentDefinition = documentList.Where(x => x.Id == documentDefinitionId).FirstOrDefault()!;

                // A missing default is read as 0, so a definition with DefaultDocumentStatusId
                // null or 0 leaves the current status untouched.
                if ((documentDefinition.DefaultDocumentStatusId ?? 0) > 0)
                {
                    entity.DocumentStatusId = documentDefinition.DefaultDocumentStatusId!.Value;
                }
            }
        }

        private async Task ReloadEntity()
        {
            // Clears any pending upload choice so a reload never re-sends an old file.
            _imageChanged = false;
            _imageChangedSigner = false;
            _documentSelectedSigner = default!;

            if (documentId == 0)
            {
                // A new record takes its person, entity, module and process from the route and
                // parameters, and starts with no reviews.
                entity = new DocumentModel() { PersonId = personId, EntityId = entityId, ModuleName = moduleName, ProcessName = processName };

                documentReviews = new List<DocumentReviewModel>();
            }
            else
            {
                entity = await _documentService.GetAsync(documentId);
                // Overwrites the personId and studentId parameters with the stored values, so
                // later saves, review posts and provider searches use the record's own person.
                personId = entity.PersonId;
                studentId = entity.StudentId;

                documentReviews = await _peopleService.GetDocumentReviewsAsync(entity.PersonId, entity.Id);

                notesColSpan = entity.AcceptanceMethod == "R" ? 2 : 1;
            }
        }

        private void HandleDocumentStatus(object value)
        {
            int documentStatusId = (int)value;

            if (documentStatusId <= 0)
            {
                requiredClass = "block";
            }
            else
            {
                requiredClass = "none";
            }
        }

        private void ReturnToList()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        private bool IsValidForm()
        {
            return IsValidDocumentStatus();
        }

        private bool IsValidDocumentStatus()
        {
            return entity.DocumentStatusId <= 0;
        }

        string requiredClass { get; set; } = null!;
        bool _showValidationErrorMessages { get; set; } = false;

        private async Task SaveItem()
        {
            // Net effect: saving goes on only when DocumentStatusId is positive. With status 0,
            // IsValidForm returns true, the flag becomes false and the required-status error is
            // shown. With status 3, the flag becomes true and the save continues.
            _showValidationErrorMessages = !IsValidForm();

            if (!_showValidationErrorMessages)
            {
                notifier.ShowError(_loc["DOCUMENT_SATUS_IS_REQUIRED"]);
                return;
            }

            bool allOk = true;

            HttpResponseMessage response;
            // An Id above 0 means an existing record. StudentId is copied onto the entity only
            // when a record is added.
            if (entity.Id > 0) response = await _peopleService.UpdateDocumentAsync(personId, entity);
            else
            {
                entity.StudentId = studentId;

                response = await _peopleService.AddDocumentAsync(personId, entity);
            }
            // Only 200 and 201 count as success; any other status, 204 included, goes to the
            // failure branch with the response body shown.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                // Raised right after the record itself is saved, before reviews and files are
                // sent, and it carries entityId, not the document id.
                await OnSaved.InvokeAsync(entityId);

                if (documentId == 0)
                {
                    // For a new record the response body must be a plain integer id; that id is
                    // then used for the review and file posts below.
                    documentId = Convert.ToInt32(await response.Content.ReadAsStringAsync());
                    entity.Id = documentId;
                }

                // Reviews added on this page carry negative temporary ids. Only those are posted.
                var newReviews = documentReviews.Where(w => w.Id < 0);
                foreach (var newItem in newReviews)
                {
                    var reviewResponse = await _peopleService.AddDocumentReviewAsync(personId, documentId, newItem);
                    if (!reviewResponse.IsSuccessStatusCode)
                    {
                        var responseStr = await reviewResponse.Content.ReadAsStringAsync();
                        notifier.ShowError(_loc["ERROR_SAVING_REVIEW"], responseStr);
                        allOk = false;
                    }
                    else
                    {
                        // A posted review gets Id 0, so it no longer matches Id < 0 and a later
                        // save does not post it again. Failed reviews keep their negative id and
                        // are retried.
                        newItem.Id = 0;
                    }
                }

                if (_imageChanged)
                {
                    // 1024 * 1024 * 15 = 15,728,640 bytes; reading past this limit makes the
                    // stream throw.
                    int maxIndividualFileSize = 1024 * 1024 * 15; // 15Mb
                    var streamContent = new StreamContent(_file.OpenReadStream(maxIndividualFileSize));
                    streamContent.Headers.ContentType = new MediaTypeHeaderValue(_file.ContentType);

                    using MultipartFormDataContent multipartFormDataContent = new MultipartFormDataContent();

                    //Add the Stream Content in Multipart
                    multipartFormDataContent.Add(streamContent, "\"files\"", _file.Name);

                    var result = await _documentService.SaveDocumentImageAsync(documentId, multipartFormDataContent);

                    var upload = await result.Content.ReadFromJsonAsync<UploadResultModel>();

                    // An ErrorCode of 0 means success. The returned stored name and original file
                    // name then replace the entity's file references.
                    if (upload!.ErrorCode == 0)
                    {
                        entity.StorageIdentifier = upload.StoredFileName;
                        entity.OriginalFileName = upload.FileName;
                        // Only the local upload path sets ActualFileNameSentToFA; the
                        // signed-document path below leaves it as it was.
                        entity.ActualFileNameSentToFA = upload.FileName;
                    }
                    else
                    {
                        notifier.ShowError(_loc["DOCUMENT_INFORMATION_UPDATED_BUT_THE_DOCUMENT_IMAGE_FAILED_TO_UPLOAD"] + $" (result code:{upload.ErrorCode})");
                        allOk = false;
                    }
                }

                if (_imageChangedSigner)
                {
                    // The signed PDF is downloaded from the provider only now, held fully in
                    // memory, and sent with a fixed application/pdf content type.
                    var fileContent = await _documentService.GetSignedDocumentContentAsync(_documentSelectedSigner.ProviderAccountId, _documentSelectedSigner.ProviderId);

                    var streamContent = new StreamContent(new MemoryStream(fileContent));
                    streamContent.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");

                    using MultipartFormDataContent multipartFormDataContent = new MultipartFormDataContent();

                    //Add the Stream Content in Multipart
                    multipartFormDataContent.Add(streamContent, "\"files\"", _documentSelectedSigner.Name);

                    var result = await _documentService.SaveDocumentImageAsync(documentId, multipartFormDataContent);

                    var upload = await result.Content.ReadFromJsonAsync<UploadResultModel>();

                    if (upload!.ErrorCode == 0)
                    {
                        entity.StorageIdentifier = upload.StoredFileName;
                        entity.OriginalFileName = upload.FileName;
                    }
                    else
                    {
                        notifier.ShowError(_loc["DOCUMENT_INFORMATION_UPDATED_BUT_THE_DOCUMENT_IMAGE_FAILED_TO_UPLOAD"] + $" (result code:{upload.ErrorCode})");
                        allOk = false;
                    }
                }

                // On any failure the user stays on the page with the messages shown and the
                // pending flags left as they are. Success reloads, which clears the flags, and
                // then leaves the page.
                if (allOk)
                {
                    notifier.ShowSuccess(_loc["DOCUMENT_SAVED"]);

                    await ReloadEntity();

                    ReturnToList();
                }
            }
            else
            {
                var responseStr = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"] + $"", responseStr);
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // JS interop is only usable after the first render, so the image-handling module
                // is imported once, here.
                module = await _jsRuntime.InvokeAsync<IJSObjectReference>("import", "/js/image-handling.js");
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        IJSObjectReference module = null!;

        private void HandleRemoveFile()
        {
            entity.StorageIdentifier = null;
            _fileLabel = string.Empty;
            _imageChanged = false;
            _imageChangedSigner = false;
            _documentSelectedSigner = default!;
            // Removing the file also clears the status to 0, so the branch below always shows the
            // required marker and the user must pick a status again before saving.
            entity.DocumentStatusId = 0;


            if (entity.DocumentStatusId <= 0)
            {
                requiredClass = "block";
            }
            else
            {
                requiredClass = "none";
            }

            StateHasChanged();
        }

        Stream _jsImageStream = null!;
        IBrowserFile _file = null!;

        private void HandleInputFileChange(InputFileChangeEventArgs e)
        {
            _file = e.File;
            // The read limit for this stream matches the 15 MB limit used when saving.
            _jsImageStream = _file.OpenReadStream(1024 * 1024 * 15);

            // For example, a file named scan.pdf of type application/pdf is labeled "scan.pdf
            // (application/pdf)".
            _fileLabel = _file.Name + " (" + _file.ContentType + ")";
            _imageChanged = true;
            // A local pick replaces any signed document chosen earlier.
            _imageChangedSigner = false;
            _documentSelectedSigner = null!;

            // Records the picked name right away, before any upload happens.
            entity.ActualFileNameSentToFA = _file.Name;
        }

        private void HandleDocumentImageClick()
        {
            imageViewVisible = true;
        }

        private void HandleDocumentImageCloseClick()
        {
            imageViewVisible = false;
        }

        private async Task HandleBrowseDocumentProviderViewClick()
        {
            browseDocumentProviderViewVisible = true;
            // _searchingDocumentProvider is true while the search for the current personId is
            // awaited.
            _searchingDocumentProvider = true;

            _signedDocumentsSearchResults = await _documentService.SearchSignedDocuments(personId);
            _searchingDocumentProvider = false;
        }

        private int pageSize { get; set; } = 15;
        bool pageable { get; set; } = true;

        private void HandleBrowseDocumentProviderViewCloseClick()
        {
            browseDocumentProviderViewVisible = false;
        }

        private async Task HandlePdfDownloadClick()
        {
            // Opens the stored file location in a new browser tab through window.open.
            await _jsRuntime.InvokeVoidAsync("open", entity.StorageIdentifier, "_blank");
        }

        private async Task HandlePdfPreviewViewClick()
        {
            // Previews the stored content of the saved record by its Id, titled with the document
            // name.
            _fileContent = await _documentService.GetDocumentContentAsync(entity.Id);
            _documentTitle = entity.DocumentName;

            pdfPreviewViewVisible = true;
        }

        private async Task HandleFoundPdfPreviewViewClick(SignedDocumentSearchResultModel document)
        {
            // Previews a search result straight from the provider, without selecting it for
            // upload.
            _fileContent = await _documentService.GetSignedDocumentContentAsync(document.ProviderAccountId, document.ProviderId);
            _documentTitle = document.Name;

            pdfPreviewViewVisible = true;
        }

        private void HandleFoundPdfDownloadClick(SignedDocumentSearchResultModel document)
        {
            // Only marks the document for upload; its content is fetched and stored when SaveItem
            // runs.
            _documentSelectedSigner = document;
            _fileLabel = document.Name + " (application/pdf)";
            browseDocumentProviderViewVisible = false;
            _imageChanged = false;
            _imageChangedSigner = true;
        }

        private void HandlePdfPreviewViewCloseClick()
        {
            pdfPreviewViewVisible = false;
            // Releases the preview bytes once the viewer closes.
            _fileContent = new byte[0];
        }

        /// <summary>
        /// Source of temporary negative ids for unsaved reviews: the first gets -100, the next -99.
        /// </summary>
        int newId = -100;
        private void HandleAddReviewClick()
        {
            // The new review is prefilled with the document's rubric, the current UTC time and the
            // signed-in user as reviewer.
            var item = new DocumentReviewModel() { DocumentId = documentId, ScoringRubric = entity.Rubric, ReviewDate = DateTimeOffset.UtcNow, ReviewedByPersonId = profile.Id, ReviewedByPersonName = profile.FullName, Id = newId++ };

            selectedReview = item;
            documentReviews.Add(item);

            // Replaces the list with a new instance holding the same items, so anything that
            // compares the list by reference sees a change.
            documentReviews = documentReviews.ToArray().ToList();

            // Selects the new review in the grid right after it is added.
            documentReviewSelectedItems = new List<DocumentReviewModel>() { selectedReview };
        }

        private void HandleReviewClick(DocumentReviewModel item)
        {
            selectedReview = item;
            // The grid selection is rebuilt to hold just the clicked review.
            documentReviewSelectedItems = new List<DocumentReviewModel>() { selectedReview };
        }
    }
}
