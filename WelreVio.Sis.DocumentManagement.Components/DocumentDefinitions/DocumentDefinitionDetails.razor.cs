/*
 * Drives a Blazor page that creates or edits a document definition. OnInitializedAsync loads
 * lookup lists and either the stored definition or defaults for id 0. It also fetches verification
 * result flags from the financial aid API and turns them into editable ISIR trigger rows. The page
 * works on shared state in entity, _documentReviewers, isirTriggers and _selectedExtensions.
 * SaveItem folds that state back into entity and sends the add or update, then the extensions,
 * then any attachment removal or upload. The page navigates up only when every step succeeds.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using System.Net;
using System.Net.Http.Json;
using IInstitutionsService = WelreVio.Sis.WebApp.Shared.Services.DocumentManagement.IInstitutionsService;

namespace WelreVio.Sis.DocumentManagement.Components.DocumentDefinitions
{
    public partial class DocumentDefinitionDetails : ComponentBase
    {

        [CascadingParameter]
        public NotificationComponent? notifier { get; set; }
        /// <summary>
        /// Zero means a new definition; SaveItem replaces it with the server-assigned id after the
        /// first successful add.
        /// </summary>
        [Parameter]
        public int id { get; set; } = -1;
        [Inject]
        private IDocumentStatusesService _documentStatusService { get; set; }
        [Inject]
        private IReportDefinitionsService _reportDefinitionService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject]
        private IUsersService _userService { get; set; }
        [Inject]
        private ITransactionTypesService _transactionTypesService { get; set; }
        [Inject]
        private IInstitutionsService _institutionsService { get; set; }
        [Inject]
        private IDocumentDefinitionsService _documentDefinitionService { get; set; }
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject]
        private IIntegrationSectionsService _integrationSectionsService { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IHttpClientFactory httpClientFactory { get; set; }
        /// <summary>
        /// Edit model bound to the form; OnInitializedAsync replaces it with defaults or the loaded
        /// definition, and SaveItem sends it as the payload.
        /// </summary>
        private DocumentDefinitionEditModel entity { get; set; } = new DocumentDefinitionEditModel();
        /// <summary>
        /// One row per verification result flag, rebuilt on initialization and read by SaveItem to
        /// write trigger values back into entity.
        /// </summary>
        private List<DocumentDefinitionIsirTriggerModel> isirTriggers { get; set; } = new List<DocumentDefinitionIsirTriggerModel>();

        private List<ExtensionModel> _documentExtensions = new();

        /// <summary>
        /// Filled from the stored extensions' Name values on load; GetSelectedExtensions matches
        /// each entry against ExtensionModel.Code.
        /// </summary>
        private List<string> _selectedExtensions = new();


        /// <summary>
        /// Labels used as ReviewerStatus values; SaveItem turns Required into IsRequired = true and
        /// anything else into false.
        /// </summary>
        private string[] documentOptions = new string[] { Optional, Required };
        [CascadingParameter]
        private bool isReadonly { get; set; }
        /// <summary>
        /// Working reviewer list shown on the page, separate from entity.DocumentReviewers until
        /// SaveItem rebuilds that list from it.
        /// </summary>
        private List<DocumentReviewerModel> _documentReviewers { get; set; }
        private List<UserListModel> _usersList { get; set; }
        /// <summary>
        /// PersonId of the user picked for HandleAddClick.
        /// </summary>
        private int _userId { get; set; }

        // File uploading
        private List<string> _attachmentsErrorMessages { get; set; } = new();
        /// <summary>
        /// Megabytes; SaveItem multiplies by 1,000,000, so 10 allows a 10,000,000-byte read stream.
        /// </summary>
        private int _maxFilesSize { get; set; } = 10;

        private class DocType
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }
        /// <summary>
        /// Deserialized from the financial aid settings endpoint; Code becomes the trigger's
        /// TriggerPropertyName and DataType is copied across.
        /// </summary>
        private class VerifResultCode
        {
            public string Code { get; set; }
            public string DataType { get; set; }
            public bool IsSelected { get; set; }
            public string StringValue { get; set; }
        }

        private bool loaderVisible { get; set; }

        /// <summary>
        /// DocumentScope codes, also used as the frequency option codes below.
        /// </summary>
        private const string OnlyOnce = "S";
        private const string EveryTerm = "T";
        private const string EveryAwardYear = "A";
        private const string Single = "S";
        private const string Multi = "M";
        private const string All = "A";
        /// <summary>
        /// AcceptanceMethod codes matching _acceptanceMethods; Rubric decides whether SaveItem
        /// serializes the rubric matrix.
        /// </summary>
        private const string Simple = "S";
        private const string Scored = "N";
        private const string Rubric = "R";
        private const string Optional = "Optional";
        private const string Required = "Required";
        /// <summary>
        /// DocumentTypeId values; _types lists five of them, and HandleDocumentTypeValueChanged
        /// also reacts to StudentRequestedDocument.
        /// </summary>
        private const int StudentContentDocType = 1;
        private const int CopyDocType = 2;
        private const int IdentificationDocType = 3;
        private const int LetterDocType = 4;
        private const int ReferenceDocType = 5;
        private const int StudentRequestedDocument = 6;
        private RubricMatrixComponent _rubricMatrix { get; set; }
        private string _bearerToken { get; set; }
        private string _uploadUrl { get; set; }
        private string _uploadMessage { get; set; }
        private int? _singleFundSourceId { get; set; }
        private List<VerifResultCode> isirVerificationResultFlags { get; set; } = new List<VerifResultCode>();
        private string financialAidPropertyClass { get; set; } = "financialaid_hide";
        /// <summary>
        /// Each StateHasChanged renders an intermediate state, so the message shows for a second
        /// before the link fields clear and the message is blanked.
        /// </summary>
        private async Task RemoveClickHandler()
        {
            _uploadMessage = "File Removed";
            StateHasChanged();
            await Task.Delay(1000);
            entity.DownloadableDocumentUrl = string.Empty;
            entity.DownloadStorageIdentifier = string.Empty;
            StateHasChanged();
            _uploadMessage = "";
            StateHasChanged();
        }
        /// <summary>
        /// Adds a bearer header to the upload request only when a token can be obtained; otherwise
        /// the request goes without authorization.
        /// </summary>
        private async Task OnUploadHandler(UploadEventArgs args)
        {

            if ((await this.TokenProvider.RequestAccessToken()).TryGetToken(out var token))
            {
                args.RequestHeaders.Add("authorization", $"Bearer {token.Value}");
            }

        }

        /// <summary>
        /// Only the first reported file is kept, and its Name becomes the storage identifier saved
        /// with the definition.
        /// </summary>
        private async Task OnUploadSuccess(UploadSuccessEventArgs args)
        {
            UploadFileInfo? file = args.Files.First();
            _uploadMessage = "Upload complete";
            StateHasChanged();
            await Task.Delay(1000);
            entity.DownloadStorageIdentifier = file.Name;
            StateHasChanged();
            _uploadMessage = "";
            StateHasChanged();
        }
        protected override async Task OnInitializedAsync()
        {
            loaderVisible = true;
            _documentExtensions = await _institutionsService.GetExtensionListAsync();
            // The result is not stored.
            await _transactionTypesService.GetListAsync();

            _documentStatuses = await _documentStatusService.GetListAsync();
            // Defaults for a new definition: copy-of-document type, uploadable, visible in the
            // portal, once-only scope, simple acceptance and one required review.
            if (id == 0)
            {
                entity = new DocumentDefinitionEditModel { DocumentTypeId = CopyDocType, IsActive = true, IsUploadable = true, IsDownloadable = false, CanBeUploadedFromPortal = true, CanBeViewedFromPortal = true, DocumentScope = OnlyOnce, AcceptanceMethod = Simple, Rubric = "", MinimumNumberReviews = 1, DocumentReviewers = new List<DocumentReviewerModel>() };
            }
            else
            {
                entity = await _documentDefinitionService.GetAsync(id);
                _selectedExtensions = await GetDocumentDefinitionExtensions();
                // The reviewers that came with the definition are replaced by the
                // required-reviewer list fetched for this id.
                entity.DocumentReviewers = new List<DocumentReviewerModel>();
                foreach (var reviewer in await _documentDefinitionService.GetRequiredDocumentReviewers(id))
                {
                    entity.DocumentReviewers.Add(reviewer);
                }
                if (!string.IsNullOrEmpty(entity.DownloadStorageIdentifier))
                {

                    // OriginalName is the text after the last '/': "docs/form.pdf" gives
                    // "form.pdf". With no slash, LastIndexOf returns -1, so Substring(0) keeps the
                    // whole identifier.
                    entity.Attachment = new List<UploadFileModel> { new UploadFileModel { StorageIdentifier = entity.DownloadStorageIdentifier, OriginalName = entity.DownloadStorageIdentifier.Substring(entity.DownloadStorageIdentifier.LastIndexOf("/") + 1) } };
                }
            }

            var httpclient = _httpClientFactory.CreateClient("FinancialAidAPI");
            // Every flag becomes a trigger row below, whether or not the definition already stores
            // a value for it.
            isirVerificationResultFlags = await httpclient.GetFromJsonAsync<List<VerifResultCode>>("Isirs/Settings/VerificationResultFlags");
            isirTriggers = new List<DocumentDefinitionIsirTriggerModel>();
            foreach (var vrf in isirVerificationResultFlags)
            {
                // A stored value of exactly "true" marks the row selected. For example, stored
                // "true" gives IsSelected true and value "true", while stored "A" gives IsSelected
                // false and value "A". A missing row gives false and "".
                var existingItem = entity.DocumentDefinitionIsirTriggers.FirstOrDefault(w => w.TriggerPropertyName == vrf.Code);
                isirTriggers.Add(new DocumentDefinitionIsirTriggerModel
                {
                    TriggerPropertyName = vrf.Code,
                    DataType = vrf.DataType,
                    IsSelected = (existingItem?.TriggerPropertyValue ?? "") == "true",
                    TriggerPropertyValue = existingItem?.TriggerPropertyValue ?? ""
                });
            }
            if (entity != null)
            {
                // ModuleId 3 is the Aid Tracking entry in _documentAreas and toggles the CSS class
                // that shows the financial aid fields.
                financialAidPropertyClass = entity.ModuleId == 3 ? "financialaid_show" : "financialaid_hide";

                // Comment codes are kept as an ordinary trigger row named CommentCodes and exposed
                // to the form as a single text value.
                var existingTrigger = entity.DocumentDefinitionIsirTriggers.FirstOrDefault(w => w.TriggerPropertyName == "CommentCodes");
                entity.ISIRCommentCodes = existingTrigger?.TriggerPropertyValue ?? "";
                // A second fetch, so these objects are distinct from entity.DocumentReviewers. The
                // loop below copies IsRequired onto them as a ReviewerStatus label, matched by
                // PersonId.
                _documentReviewers = await _documentDefinitionService.GetRequiredDocumentReviewers(id);

                if (entity.DocumentReviewers != null)
                {
                    foreach (var docReviewer in entity.DocumentReviewers)
                    {
                        var reviewer = _documentReviewers.Find(w => w.PersonId == docReviewer.PersonId);
                        if (reviewer != null)
                        {
                            reviewer.ReviewerStatus = docReviewer.IsRequired ? Required : Optional;
                        }
                    }
                }

                _types = new List<DocType>() { new DocType { Id = CopyDocType, Name = _loc["COPY_OF_DOCUMENT"] } , new DocType { Id = IdentificationDocType, Name = _loc["IDENTIFICATION"] }, new DocType { Id = StudentContentDocType, Name = _loc["STUDENT_CONTENT"] }, new DocType { Id = LetterDocType, Name = _loc["LETTER_OF_RECOMMENDATION"] },new DocType{Id=ReferenceDocType, Name=_loc["REFERENCE_MATERIAL_DOWNLOAD_ONLY"]} }.ToArray();
                // Sorted by localized name, so the dropdown order follows the current culture.
                _types =_types.OrderBy(x => x.Name).ToArray();
                using var httpClient = _httpClientFactory.CreateClient("DocumentManagementAPI");
                // The BaseAddress text is followed directly by the path, and for a new definition
                // the id in the URL is 0.
                _uploadUrl = $"{httpClient.BaseAddress}DocumentDefinitions/{id}/UploadDocument";
            }
            // Codes are the DocumentScope constants, so the dropdown writes directly into
            // entity.DocumentScope.
            _frequencyOptions = new List<SelectOptionModel>()
            {
                new SelectOptionModel()
                {
                    Name=_loc["ONLY_ONCE"],
                    Code=OnlyOnce
                },
                new SelectOptionModel()
                {
                    Name=_loc["EVERY_TERM"],
                    Code=EveryTerm
                },
                new SelectOptionModel()
                {
                    Name=_loc["EVERY_AWARD_YEAR"],
                    Code=EveryAwardYear
                }
            };
            // Ids are ModuleId values; 3 drives the financial aid visibility class.
            _documentAreas = new List<SelectOptionModel>(){
                new SelectOptionModel { Name = _loc["ACADEMICS"],Id = 4},
                 new SelectOptionModel{  Name = _loc["ADMISSIONS"],Id = 1},
                 new SelectOptionModel{  Name = _loc["AID_TRACKING"],Id = 3},
                 new SelectOptionModel{  Name = _loc["CAREER_SERVICES"],Id = 2},
                 new SelectOptionModel { Name = _loc["HOUSING"],Id = 6 },
                 new SelectOptionModel{  Name = _loc["STUDENT_ACCOUNTS"],Id = 5}

            };
            loaderVisible = false;
        }

        private List<DocumentStatusListModel> _documentStatuses { get; set; } = new List<DocumentStatusListModel>();
        private List<SelectOptionModel> _frequencyOptions = new();

        private SelectOptionModel[] _scopeOptions { get; set; } = new List<SelectOptionModel>(){
            new SelectOptionModel{Code ="S", Name="Required Before Submitted"},
            new SelectOptionModel{Code ="A", Name="Required Before Accepted"},
            new SelectOptionModel{Code ="O", Name="Required for other system process"}
            }.ToArray();

        private List<SelectOptionModel> _documentAreas { get; set; } = new();

        private SelectOptionModel[] _acceptanceMethods = new List<SelectOptionModel>(){
            new SelectOptionModel{Name="Simple (yes/no)",Code="S"},
            new SelectOptionModel{Name="Scored",Code="N"},
            new SelectOptionModel{Name="Use Rubric",Code="R"}
            }.ToArray();
        /// <summary>
        /// Keeps the visibility class in step with the rule applied on initialization.
        /// </summary>
        private void HandleModuleIdChanged(int? value)
        {
            entity.ModuleId = value;
            financialAidPropertyClass = value == 3 ? "financialaid_show" : "financialaid_hide";
        }
        /// <summary>
        /// Reference and student-requested types force download-only. Other types leave
        /// IsUploadable and IsDownloadable as they were.
        /// </summary>
        private void HandleDocumentTypeValueChanged(object value)
        {
            if (value != null)
            {
                entity.DocumentTypeId = Convert.ToInt32(value);

                if (entity.DocumentTypeId == ReferenceDocType || entity.DocumentTypeId == StudentRequestedDocument)
                {
                    entity.IsUploadable = false;
                    entity.IsDownloadable = true;
                }
            }
        }

        private DocType[] _types = new DocType[0];


        private object _lock = new object();


        private List<ReportDefinitionModel> _reportsList { get; set; } = new List<ReportDefinitionModel>();

        private void CancelEdit()
        {
            NavigationManager.NavigateUpOneLevel();
        }
        /// <summary>
        /// Steps run in order: fold form state into entity, validate reviewers, add or update, save
        /// extensions, then remove or upload the attachment. A failure stops the chain before
        /// navigation.
        /// </summary>
        private async Task SaveItem()
        {
            entity.Extensions = GetSelectedExtensions();
            // Emptied here and refilled from _documentReviewers after validation; an early return
            // leaves it empty until the next save.
            entity.DocumentReviewers = new List<DocumentReviewerModel>();
            // Ensures a CommentCodes row exists before all trigger values are reset.
            var existingTrigger = entity.DocumentDefinitionIsirTriggers.FirstOrDefault(w => w.TriggerPropertyName == "CommentCodes");
            if (existingTrigger == null)
            {
                existingTrigger = new DocumentDefinitionIsirTriggerModel() { TriggerPropertyName = "CommentCodes", TriggerPropertyValue = "" };
                entity.DocumentDefinitionIsirTriggers.Add(existingTrigger);
            }
            // Every stored trigger is blanked rather than removed, so deselected triggers are sent
            // back with an empty value.
            entity.DocumentDefinitionIsirTriggers.ForEach(t => t.TriggerPropertyValue = "");
            // Set after the reset so the comment codes survive it.
            existingTrigger.TriggerPropertyValue = entity.ISIRCommentCodes;

            // A selected row is written as "true" and overrides any typed value. An unselected row
            // with a value keeps that value, and rows with no trigger in entity are appended.
            foreach (var isirTrigger in isirTriggers.Where(w => w.IsSelected || !string.IsNullOrEmpty(w.TriggerPropertyValue)))
            {
                var data = entity.DocumentDefinitionIsirTriggers.FirstOrDefault(w => w.TriggerPropertyName == isirTrigger.TriggerPropertyName);
                if (data == null)
                {
                    data = new DocumentDefinitionIsirTriggerModel { TriggerPropertyName = isirTrigger.TriggerPropertyName };
                    entity.DocumentDefinitionIsirTriggers.Add(data);
                }
                data.TriggerPropertyValue = isirTrigger.IsSelected ? "true" : isirTrigger.TriggerPropertyValue;
            }
            // Uploadable documents need at least one review, so 0 becomes 1. Non-uploadable ones
            // get 0 and lose all reviewers.
            if (entity.IsUploadable)
            {
                if (entity.MinimumNumberReviews == 0)
                {
                    entity.MinimumNumberReviews = 1;
                }
            }
            else
            {
                entity.MinimumNumberReviews = 0;
                _documentReviewers = new List<DocumentReviewerModel>();
            }

            // With a minimum of 1 and two reviewers marked Required, the warning reads "no more
            // than 1 required reviewer". It returns before any server call.
            if (_documentReviewers.Count(w => w.ReviewerStatus == Required) > entity.MinimumNumberReviews)
            {
                var reviewer = entity.MinimumNumberReviews == 1 ? "reviewer" : "reviewers";
                this.notifier.ShowWarning($"Please select no more than {entity.MinimumNumberReviews} required {reviewer}");
                return;
            }
            foreach (var doc in _documentReviewers)
            {
                entity.DocumentReviewers.Add(new DocumentReviewerModel() { PersonId = doc.PersonId, IsRequired = doc.ReviewerStatus == Required ? true : false });
            }
            // The rubric is saved only for uploadable, rubric-accepted definitions whose matrix
            // component is rendered; otherwise it is an empty string.
            entity.Rubric = entity.IsUploadable && entity.AcceptanceMethod == Rubric && _rubricMatrix != null ? _rubricMatrix.Serialize() : string.Empty;
            HttpResponseMessage httpResponseMessage;
            if (id == 0)
            {
                httpResponseMessage = await _documentDefinitionService.AddAsync(entity);
            }
            else
            {
                httpResponseMessage = await _documentDefinitionService.UpdateAsync(entity);
            }
            // Only an OK response continues. For a new definition the body is parsed as the new
            // id; if parsing fails, id stays 0 and entity.Id is left unchanged.
            if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
            {
                if (id == 0)
                {
                    if (int.TryParse(await httpResponseMessage.Content.ReadAsStringAsync(), out var newId))
                    {
                        id = newId;
                        entity.Id = newId;
                    }
                }
                // Reuses httpResponseMessage, so the next check reflects the extension save rather
                // than the add or update.
                httpResponseMessage = await _documentDefinitionService.SaveDocumentDefinitionExtensionsAsync(entity.Id, entity.Extensions);
            }
            if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
            {
                if (entity.Attachment.Any())
                {
                    using var addContent = new MultipartFormDataContent();
                    // Prefers the first attachment not flagged as removed and falls back to the
                    // first one, so a removal alone is still processed.
                    var addedFile = entity.Attachment.FirstOrDefault(x => x.IsRemoved == false) ?? entity.Attachment.First();
                    // File content is attached only for a new file or a replacement, and reading
                    // is capped at _maxFilesSize megabytes.
                    if (!addedFile.IsRemoved && (!addedFile.IsAlreadyUploaded || addedFile.IsUpdate))
                    {
                        StreamContent scontent = new(addedFile.Content.OpenReadStream(_maxFilesSize * 1000000));
                        scontent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(addedFile.Content.ContentType);
                        addContent.Add(scontent, "\"file\"", addedFile.Content.Name);
                    }

                    // Reset before the upload so only this save's failures are reported.
                    _attachmentsErrorMessages = new List<string>();

                    using var client = httpClientFactory.CreateClient("DocumentManagementAPI");

                    // Removal is posted before any upload, so a replaced file is cleared from the
                    // definition first.
                    if (addedFile.IsRemoved || addedFile.IsUpdate)
                    {
                        var removeResponse = await client.PostAsync($"DocumentDefinitions/{entity.Id}/RemoveDocument", null);
                        var removeResultRes = await removeResponse.Content.ReadFromJsonAsync<IList<UploadResultModel>>();
                    }

                    // Empty when no stream was added above, so only removals skip the upload.
                    if (addContent.Any())
                    {
                        var response = await client.PostAsync($"DocumentDefinitions/{entity.Id}/UploadDocument", addContent);
                        var uploadResult = await response.Content.ReadFromJsonAsync<IList<UploadResultModel>>();
                        // Each file the server reports as not uploaded is listed with its error
                        // code. Any such file stops the success notice and navigation.
                        foreach (var result in uploadResult)
                        {
                            if (!result.Uploaded)
                            {
                                _attachmentsErrorMessages.Add($"{result.FileName} (result code:{result.ErrorCode})");
                            }
                        }
                    }
                }
                // Upload errors keep the user on the page with the file names and error codes
                // listed.
                if (_attachmentsErrorMessages.Any())
                {
                    this.notifier.ShowError(_loc["SAVE_FAILED"], string.Join(", ", _attachmentsErrorMessages));
                    return;
                }
                this.notifier.ShowSuccess(_loc["DOCUMENT_DEFINITION_SAVED"]);
                NavigationManager.NavigateUpOneLevel();
            }
            else
            {
                // The raw response body is shown as the error detail for a failed add, update or
                // extension save.
                var error = await httpResponseMessage.Content.ReadAsStringAsync();
                this.notifier.ShowError(_loc["SAVE_FAILED"], error);
            }
        }
        /// <summary>
        /// Maps each selected code to the ExtensionModel with the same Code in the loaded extension
        /// list, keeping the selection order.
        /// </summary>
        private List<ExtensionModel> GetSelectedExtensions()
        {
            List<ExtensionModel> extensions = new List<ExtensionModel>();
            foreach (var ext in _selectedExtensions)
            {
                var extension = _documentExtensions.FirstOrDefault(x => x.Code == ext);
                extensions.Add(extension);
            }
            return extensions;
        }
        /// <summary>
        /// Returns the Name of each extension stored for the current id, used to seed
        /// _selectedExtensions.
        /// </summary>
        private async Task<List<string>> GetDocumentDefinitionExtensions()
        {
            var extensions = await _documentDefinitionService.GetDocumentDefinitionExtensionsListAsync(id);
            List<string> filters = new();
            foreach (var item in extensions)
            {
                filters.Add(item.Name);
            }
            return filters;
        }

        private void HandleAddClick()
        {
            // Duplicates are skipped by PersonId, and a _userId not found in _usersList is
            // ignored.
            if (!_documentReviewers.Any(x => x.PersonId == this._userId))
            {
                var selectedUser = _usersList?.FirstOrDefault(x => x.PersonId == this._userId);
                if (selectedUser == null)
                {
                    return;
                }
                _documentReviewers.Add(new DocumentReviewerModel { PersonId = selectedUser.PersonId, Name = selectedUser.Name, UserName = selectedUser.Name });
                // A new list instance is assigned so bound components see a changed reference, and
                // entity then shares that same list.
                _documentReviewers = _documentReviewers.ToArray().ToList();
                entity.DocumentReviewers = _documentReviewers;

            }
        }
        /// <summary>
        /// Removes by reference, then reassigns a copy and shares it with entity as HandleAddClick
        /// does.
        /// </summary>
        private void RemoveRange(DocumentReviewerModel item)
        {
            _documentReviewers.Remove(item);
            _documentReviewers = _documentReviewers.ToArray().ToList();
            entity.DocumentReviewers = _documentReviewers;
        }

    }
}
