/*
 * Drives a Blazor page that creates or edits an email definition, meaning an HTML email template
 * with an optional SMS variant, merge fields, linked documentation requests and file attachments.
 * OnInitializedAsync loads the lookup lists, builds SMS phone options from integration custom
 * fields and, for a nonzero id, loads the stored definition. The change handlers then keep the
 * merge-field and workflow-attribute lists in step with the chosen email type and workflow entity.
 * The editor's insert handlers put placeholder tokens into the template. SaveItem validates the
 * SMS settings, adds or updates the definition through the service, and then syncs attachments
 * through a named HTTP client.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using IInstitutionsService = WelreVio.Sis.WebApp.Shared.Services.DocumentManagement.IInstitutionsService;

namespace WelreVio.Sis.Communication.Components.EmailDefinitions;

public partial class EmailDefinitionDetails
{
    /// <summary>
    /// Zero means a new definition; any positive value loads that definition, and SaveItem uses it
    /// to choose between update and add.
    /// </summary>
    [Parameter]
    public int id { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    [CascadingParameter] private bool isReadonly { get; set; }

    [Inject]
    private IInstitutionsService _institutionService { get; set; }

    [Inject]
    private IHttpClientFactory httpClientFactory { get; set; }

    [Inject]
    private IAccessTokenProvider TokenProvider { get; set; }

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [Inject]
    private IIntegrationSectionsService _integrationService { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private IWorkflowsService _workflowService { get; set; }

    [Inject]
    private IDocumentationRequestDefinitionsService _documentationRequestDefinitionService { get; set; }
    [Inject]
    private IEmailDefinitionsService _service { get; set; }

    private TelerikForm EmailTemplateForm { get; set; }

    private EmailDefinitionEditModel _entity { get; set; } = new();

    private List<EmailTypeModel> _emailTypesData { get; set; } = new();

    /// <summary>
    /// Holds either "edit" or "preview"; ToggleEmailTemplate and HandleCloseMenuClick derive both
    /// display classes from it.
    /// </summary>
    private string _templateMode { get; set; } = "edit";

    private string _previewDisplayClass { get; set; } = "none"; // none to hide it on initial load

    /// <summary>
    /// Megabytes per attachment; SaveItem multiplies it by 1000000, so 10 allows reads of up to
    /// 10,000,000 bytes per file.
    /// </summary>
    private int _maxFilesSize { get; set; } = 10;

    private List<string> _attachmentsErrorMessages { get; set; } = new();

    private List<UploadFileModel> _attachmentList { get; set; } = new();

    private List<MergeFieldModel> _mergeFields { get; set; } = new();

    private List<DocumentationRequestDefinitionListModel> _documentationRequests { get; set; } = new();

    private bool _isErrorSmsEmpty { get; set; }

    private bool _isErrorSmsPhoneEmpty { get; set; }

    /// <summary>
    /// Used twice: as the integration section code to fetch, and as the Code of the preference
    /// inside that section that holds the SMSPhone fields.
    /// </summary>
    private string code = "azurecommunicationservices";

    private IntegrationSectionModel _section { get; set; } = new();

    private List<IntegrationPreferenceModel> _preferences { get; set; } = new();

    private List<IntegrationPreferenceCustomFieldModel> _smsPhones { get; set; } = new();

    private List<SelectOptionModel> _advisementAreas { get; set; } = new();

    private List<WorkflowEntityDescriptorModel> _workflowEntitiesAvailable { get; set; } = new();

    private WorkflowEntityDescriptorModel _workflowEntitySelected { get; set; } = new();

    private List<ExtensionModel> _allowedExtensions { get; set; } = new(); // supported extensions

    private List<WorkflowAttributeDescriptorModel> _workflowAttributesAvailable { get; set; } = new();

    private string _workflowAttributeSelected { get; set; } = string.Empty;

    private string _workflowAttributeSelectedSms { get; set; } = string.Empty;

    private List<WorkflowAttributeDescriptorModel> _mergeFieldAttributesAvailable { get; set; } = new();

    private string _mergeFieldAttributeSelected { get; set; } = string.Empty;

    // EDITOR SETUP
    private bool _editorVisible { get; set; }

    private string _editorDisplayClass { get; set; }

    private string EmailTextPreviewValue { get; set; }

    private string SmsTextPreviewValue { get; set; }

    private string? selectedMergeField { get; set; }
    private string? selectedMergeFieldSms { get; set; }

    /// <summary>
    /// Stays empty for a new definition until an email type is picked; afterwards it holds the
    /// merge fields of the selected type plus any field whose Code equals a workflow entity name.
    /// </summary>
    private MergeFieldModel[] _filteredMergeFields { get; set; }

    private string MergeFieldToolName { get; set; } = "Merge Fields";

    private string MergeFieldWorkflowToolName { get; set; } = "Workflow Merge Fields";

    /// <summary>
    /// Set by ExecuteInsertField when the chosen field names a workflow entity, and null otherwise,
    /// so a second picker can insert that entity's attributes.
    /// </summary>
    private WorkflowEntityDescriptorModel _mergeFieldSelected { get; set; }

    private List<IEditorTool> Tools { get; set; }

    private List<IEditorTool> SmsTools { get; set; }

    private TelerikEditor HtmlEditor { get; set; }

    private TelerikEditor SmsHtmlEditor { get; set; }

    private TelerikAnimationContainer PreviewWindow { get; set; }

    private TelerikAnimationContainer PreviewWindowSms { get; set; }

    /// <summary>
    /// The value "WORKFLOW" is what makes loading an existing definition restore its workflow
    /// entity and attributes.
    /// </summary>
    private string _emailTypeCodeSelected { get; set; } = string.Empty;

    protected override async Task OnInitializedAsync()
    {
        Tools = EditorToolSets.All;
        // The SMS toolbar is emptied here so that, after the block further down, it carries only
        // the merge-field tool.
        SmsTools = EditorToolSets.Default;
        SmsTools.Clear();
        _emailTypesData = await _service.GetEmailTypesAsync();
        _allowedExtensions = await _institutionService.GetExtensionListAsync(); ;

        _mergeFields = await _service.GetMergeFieldsAsync();
        // no defaults
        _filteredMergeFields = Array.Empty<MergeFieldModel>();

        _documentationRequests = await _documentationRequestDefinitionService.GetListAsync();
        _workflowEntitiesAvailable = await _workflowService.GetWorkflowEntityDescriptorModels();
        // Synthetic entry with Id 0 standing for all workflows; HandleWorkflowEntityChange loads
        // no attributes for it, SaveItem stores it as null, and ExecuteInsertFieldEntities inserts
        // nothing for it.
        _workflowEntitiesAvailable.Add(new WorkflowEntityDescriptorModel()
        {
            Id = 0,
            Name = "AllWorkflows",
            NameDisplay = "All Workflows"
        });
        // Sorting by Id puts the Id 0 entry ahead of every entity with a positive Id.
        _workflowEntitiesAvailable = _workflowEntitiesAvailable.OrderBy(w => w.Id).ToList();

        // add aditional merge field studens
        var studentMergeField = new MergeFieldModel
        {
            Id = 0,
            Name = _loc["STUDENT_MERGE_FIELDS"],
            Code = _loc["STUDENT"]
        };
        studentMergeField.IsActive = true;
        // Appended after the service list, so the student group is always the last merge field.
        _mergeFields.Add(studentMergeField);

        //Sms Phone
        _section = await _integrationService.GetIntegrationPreferencesByCodeAsync(code);
        _preferences = _section.IntegrationPreferences;

        // Expects the section to contain a preference whose Code equals the section code; only its
        // custom fields named SMSPhone become phone options.
        _smsPhones = _preferences.FirstOrDefault(x => x.Code == code).CustomFields.Where(x => x.FieldName == "SMSPhone").ToList();
        // Each FieldValue is a JSON PhoneDataModel paired with its FieldId; that FieldId later
        // becomes the option Id that is stored as SmsPhoneId.
        var data = _smsPhones.Select(x => new KeyValuePair<int, PhoneDataModel>(x.FieldId, JsonSerializer.Deserialize<PhoneDataModel>(x.FieldValue)
        ));

        // The label key is "AA_" plus the upper-cased area, so an area "north" is looked up as
        // "AA_NORTH".
        _advisementAreas = data.Select(x => new SelectOptionModel()
        {
            Code = x.Value.AdvisementArea,
            Id = x.Key,
            Name = _loc["AA_" + x.Value.AdvisementArea.ToUpper()]
        }).ToList();

        if (id == 0)
        {
            _entity = new EmailDefinitionEditModel();
        }
        else
        {
            _entity = await _service.GetAsync(id);
            // Uses ?. so an email type id missing from the list leaves the code null rather than
            // failing.
            _emailTypeCodeSelected = _emailTypesData.FirstOrDefault(x => x.Id == _entity.EmailTypeId)?.Code;
            _filteredMergeFields = _mergeFields.Where(x => x.EmailTypeId == _entity.EmailTypeId || _workflowEntitiesAvailable.Any(w => w.Name == x.Code)).ToArray();
            // Attachments come from a separate call, and SaveItem reads their IsRemoved, IsUpdate
            // and Id flags to decide what to sync.
            _entity.EmailDefinitionAttachments = await _service.GetAttachmentsAsync(_entity.Id);
            _entity.AttachDocumentationRequestIds = new List<int>();
            if (!string.IsNullOrEmpty(_entity.AttachDocumentationRequests))
            {
                // The stored value is a JSON array of ids, so "[3,7]" becomes the list 3, 7; a
                // null or empty string leaves the empty list set just above.
                _entity.AttachDocumentationRequestIds = JsonSerializer.Deserialize<List<int>>(_entity.AttachDocumentationRequests);
            }

            if (_emailTypeCodeSelected == "WORKFLOW")
            {
                // The stored id is captured and then cleared because HandleWorkflowEntityChange
                // returns early when the requested id equals the stored one; clearing it makes the
                // call load the attributes. A null id becomes 0, which selects All Workflows.
                int? id = _entity.WorkflowEntityDescriptorId;
                _entity.WorkflowEntityDescriptorId = null;
                await HandleWorkflowEntityChange(id.GetValueOrDefault());
            }
        }

        // Adds one merge-field custom tool, and skips it when the list already holds any custom
        // tool, so the toolbar never gains a second copy.
        if (!Tools.Any(a => a is CustomTool))
        {
            var tool = new CustomTool("MergeFieldsTool");

            if (!Tools.Contains(tool))
            {
                Tools.Add(tool);
            }
        }

        if (!SmsTools.Any(a => a is CustomTool))
        {
            var tool = new CustomTool("MergeFieldsTool");

            if (!SmsTools.Contains(tool))
            {
                SmsTools.Add(tool);
            }
        }
        base.OnInitialized();

    }

    private void HandleEmailTypeChange(int id)
    {
        _entity.EmailTypeId = id;
        // Assumes the id is in the loaded type list; the filter below uses the same rule as the
        // load of an existing definition.
        _emailTypeCodeSelected = _emailTypesData.FirstOrDefault(x => x.Id == id).Code;
        _filteredMergeFields = _mergeFields.Where(x => x.EmailTypeId == _entity.EmailTypeId || _workflowEntitiesAvailable.Any(w => w.Name == x.Code)).ToArray();
    }

    private void HandleSmsPhoneIdChange(int? id)
    {
        _entity.SmsPhoneId = id;
    }

    private async Task HandleWorkflowEntityChange(int? id)
    {
        // A null id, or the entity already selected, changes nothing and triggers no attribute
        // fetch.
        if (_entity.WorkflowEntityDescriptorId == id || id == null)
            return;

        // All Workflows has no table, so the attribute list is emptied and the workflow tool name
        // keeps its previous text.
        if (id == 0)
        {
            _entity.WorkflowEntityDescriptorId = id;
            _workflowEntitySelected = _workflowEntitiesAvailable.FirstOrDefault(x => x.Id == 0);
            _workflowAttributesAvailable = new List<WorkflowAttributeDescriptorModel>();

            StateHasChanged();
            return;
        }

        _entity.WorkflowEntityDescriptorId = id;
        _workflowEntitySelected = _workflowEntitiesAvailable.FirstOrDefault(x => x.Id == id);
        // Attributes are fetched by the entity's table name and schema.
        _workflowAttributesAvailable = await _workflowService.GetGenericAttributes(_workflowEntitySelected.TableName,
            _workflowEntitySelected.TableSchema);
        // For example, an entity whose NameDisplay is "Applications" labels the tool "Applications
        // Merge Fields".
        MergeFieldWorkflowToolName = _workflowEntitySelected.NameDisplay + " Merge Fields";

        StateHasChanged();
    }

    /// <summary>
    /// Hides both preview windows and returns to edit mode whatever the current mode is.
    /// </summary>
    private async Task HandleCloseMenuClick()
    {
        if (PreviewWindow != null)
        {
            await PreviewWindow.HideAsync();
        }

        if (PreviewWindowSms != null)
        {
            await PreviewWindowSms.HideAsync();
        }

        _editorDisplayClass = "";
        _previewDisplayClass = "none";
        _templateMode = "edit";
        _editorVisible = false;
    }

    private async Task ToggleEmailTemplate()
    {
        if (PreviewWindow != null)
        {
            await PreviewWindow.HideAsync();
        }

        if (PreviewWindowSms != null)
        {
            await PreviewWindowSms.HideAsync();
        }

        // Flips the mode, so edit becomes preview and preview becomes edit, then shows exactly one
        // of editor and preview.
        _templateMode = _templateMode == "edit" ? "preview" : "edit";
        _editorDisplayClass = _templateMode == "edit" ? "" : "none";
        _previewDisplayClass = _templateMode == "preview" ? "" : "none";

        if (_templateMode == "preview")
        {
            // Renders the new display classes before the animation containers are shown.
            StateHasChanged();
            await PreviewWindow.ShowAsync();
            // The stored templates are HTML-decoded before being shown in the previews.
            EmailTextPreviewValue = System.Web.HttpUtility.HtmlDecode(_entity.MessageTemplate);
            await PreviewWindowSms.ShowAsync();
            SmsTextPreviewValue = System.Web.HttpUtility.HtmlDecode(_entity.SmsMessageTemplate);
        }

        StateHasChanged();
    }

    private async Task SaveItem()
    {
        // The Id 0 All Workflows choice is persisted as no workflow entity.
        if (_entity.WorkflowEntityDescriptorId == 0)
        {
            _entity.WorkflowEntityDescriptorId = null;
        }

        _isErrorSmsEmpty = false;
        _isErrorSmsPhoneEmpty = false;
        // Only <p> and </p> tags are stripped, so "<p> </p>" counts as empty while any other
        // markup counts as content.
        if (_entity.SendAsSmsWhenAvailable && string.IsNullOrWhiteSpace(_entity.SmsMessageTemplate.Replace("<p>", "").Replace("</p>", "")))
        {
            _isErrorSmsEmpty = true;

            notifier.ShowError("Save Failed", _loc["THE_SMS_CONTENT_IS_REQUIRED_WHEN_THE_SEND_AS_SMS_OPTION_IS_ENABLED"]);

            return;
        }

        if (_entity.SendAsSmsWhenAvailable && _entity.SmsPhoneId == null)
        {
            _isErrorSmsPhoneEmpty = true;

            notifier.ShowError("Save Failed", _loc["SMS_PHONE_ID_REQUIRED"]);

            return;
        }

        // Writes the selected documentation request ids back as a JSON array, the reverse of the
        // parse done on load.
        _entity.AttachDocumentationRequests = JsonSerializer.Serialize(_entity.AttachDocumentationRequestIds);

        HttpResponseMessage response = null;
        // A new definition's Id is read from the response body as plain integer text, and the
        // attachment URLs below need it.
        if (id > 0)
        {
            response = await _service.UpdateAsync(_entity);
        }
        else
        {
            response = await _service.AddAsync(_entity);
            if (response.StatusCode == System.Net.HttpStatusCode.OK ||
                response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                _entity.Id = Convert.ToInt32(await response.Content.ReadAsStringAsync());
            }
        }

        // Attachments are synced only after the definition itself saved with 200 or 201.
        if (response.StatusCode == System.Net.HttpStatusCode.OK ||
            response.StatusCode == System.Net.HttpStatusCode.Created)
        {
            if (_entity.EmailDefinitionAttachments.Any())
            {
                using (var addContent = new MultipartFormDataContent())
                {
                    List<int> toRemove = new List<int>();

                    foreach (var file in _entity.EmailDefinitionAttachments)
                    {
                        // An updated file's old Id goes to the removal list and its new content to
                        // the upload, so Id 5 marked IsUpdate is removed and then re-uploaded.
                        if (file.IsRemoved || file.IsUpdate)
                        {
                            toRemove.Add(file.Id);
                        }

                        // Id 0 marks a file that has not been stored yet.
                        if (file.Id == 0 || file.IsUpdate)
                        {
                            var content = new StreamContent(file.Content.OpenReadStream(_maxFilesSize * 1000000));

                            content.Headers.ContentType = new MediaTypeHeaderValue(file.Content.ContentType);
                            // Every file goes under the form field name "files" with its original
                            // file name.
                            addContent.Add(content, "\"files\"", file.Content.Name);
                        }
                    }

                    // Cleared before uploading so that the navigation check below reflects only
                    // this save.
                    _attachmentsErrorMessages = new List<string>();

                    using (var client = httpClientFactory.CreateClient("CommunicationsAPI"))
                    {
                        // Removals are posted before uploads.
                        if (toRemove.Any())
                        {
                            var responseRemove = await client.PostAsJsonAsync($"EmailDefinitions/{_entity.Id}/RemoveAttachments", toRemove);

                            var resultModelsRemove = await responseRemove.Content.ReadFromJsonAsync<IList<UploadResultModel>>();
                        }

                        if (addContent.Any())
                        {
                            var json = await client.PostAsync($"EmailDefinitions/{_entity.Id}/UploadAttachments", addContent);
                            var resultModels = await json.Content.ReadFromJsonAsync<IList<UploadResultModel>>();

                            foreach (var errorFile in resultModels)
                            {
                                // Each failed upload is listed as its file name and error code,
                                // for example "a.pdf (result code:3)".
                                if (!errorFile.Uploaded)
                                {
                                    _attachmentsErrorMessages.Add($"{errorFile.FileName} (result code:{errorFile.ErrorCode})");
                                }
                            }
                        }

                    }
                }
            }

            notifier.ShowSuccess(_loc["EMAIL_TEMPLATE_SAVED"]);
            // The success message still shows, but the page stays open when any upload failed so
            // those errors remain visible.
            if (!_attachmentsErrorMessages.Any())
            {
                _navigationManager.NavigateUpOneLevel();
            }
        }
        else
        {
            // The response body is shown as the error text.
            var result = await response.Content.ReadAsStringAsync();

            notifier.ShowError("Save Failed", result);
        }
    }

    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    /// <summary>
    /// A field that names a workflow entity inserts nothing yet; it loads that entity's attributes
    /// and keeps it selected for ExecuteInsertFieldEntities. Any other field is inserted at once
    /// and the picker is cleared.
    /// </summary>
    private async Task ExecuteInsertField(TelerikEditor editor, string fieldName)
    {
        if (fieldName == null)
            return;

        if (_workflowEntitiesAvailable.Any(x => x.Name == fieldName))
        {
            _mergeFieldSelected = _workflowEntitiesAvailable.FirstOrDefault(x => x.Name == fieldName);
            _mergeFieldAttributesAvailable = await _workflowService.GetGenericAttributes(_mergeFieldSelected.TableName, _mergeFieldSelected.TableSchema);
            selectedMergeField = _mergeFieldSelected.Name;
        }
        else
        {
            _mergeFieldSelected = null;
            if (fieldName == "StudentPageLink")
            {
                // The two page-link fields carry a "Click here" label inside the token.
                await editor.ExecuteAsync(new HtmlCommandArgs("insertHtml", $"{{StudentPageLink:Click here}}", true));
            }
            else if (fieldName == "ReferencePageLink")
            {
                await editor.ExecuteAsync(new HtmlCommandArgs("insertHtml", $"{{ReferencePageLink:Click here}}", true));
            }
            else
            {
                // A plain field becomes a braced token, so "FirstName" inserts "{FirstName}".
                await editor.ExecuteAsync(new HtmlCommandArgs("insertHtml", "{" + fieldName + "}", true));
            }

            selectedMergeField = "";
        }

    }

    /// <summary>
    /// Builds "{Entity.Field}", so entity Name "Application" with field "Status" inserts
    /// "{Application.Status}"; the All Workflows entry or a null field inserts nothing.
    /// </summary>
    private async Task ExecuteInsertFieldEntities(TelerikEditor editor, WorkflowEntityDescriptorModel entitySelected, string fieldName)
    {
        if (entitySelected.Id == 0 || fieldName == null)
            return;

        await editor.ExecuteAsync(new HtmlCommandArgs("insertHtml", $"{{{entitySelected.Name}.{fieldName}}}", true));
    }
}
