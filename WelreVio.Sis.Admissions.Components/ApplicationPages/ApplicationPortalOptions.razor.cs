/*
 * Loads one institution's applicant portal settings for editing, along with email definitions,
 * admissions advisors and a filtered set of statuses for the form's choices. OnParametersSetAsync
 * fills this shared state, and HandleValidSubmit posts the edited entity to the
 * SystemConfigurationAPI client. A new logo is previewed in the browser through a JavaScript
 * module that is imported on first render. It is uploaded on submit only if that preview
 * succeeded. A failed load sets a flag that blocks saving.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using IInstitutionsService = WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IInstitutionsService;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Admissions.Components.ApplicationPages;
public partial class ApplicationPortalOptions : ComponentBase
{
    [Parameter]
    public int InstitutionId { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }
    [Inject] IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; } = null!;
    [Inject] IEmailDefinitionsService _emailDefinitionService { get; set; } = null!;
    [Inject] IInstitutionsService _institutionService { get; set; } = null!;
    [Inject] IAdvisorsService _advisorsService { get; set; } = null!;
    [Inject] IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject] IStatusesService _statusService { get; set; } = null!;
    [Inject] IJSRuntime _jsRuntime { get; set; } = null!;
    private InstitutionModel _entity { get; set; } = new();
    private TelerikNotification notifier { get; set; } = null!;
    private string portalUrlMessage { get; } = "The URL for your applicant portal. Should include the protocol (https://) and should end before the first slash. Example: https://applicants.portal.example";
    private TelerikForm _form { get; set; } = new();
    private List<EmailDefinitionListModel> _emailDefinitionLists { get; set; } = new();
    private List<AdvisorListModel> _advisorsLists { get; set; } = new();
    private List<StatusModel> _statusLists { get; set; } = new();
    private string _applicantPortalLogoUrl { get; set; }
    private string _bearerToken { get; set; }
    private bool _showImagePlaceholder { get; set; }
    private string _fileLabel { get; set; }
    private string _applicantPortalLogoSource { get; set; } = string.Empty;
    private bool _imageChanged { get; set; } = false;
    private bool _loadFailed { get; set; } = false;

    protected override async Task OnParametersSetAsync()
    {
        try
        {
            // The institution id comes from the browser session setting and replaces any value
            // passed in as the parameter. Int32.Parse throws on a null or non-numeric value, which
            // lands in the catch block.
            string institutionId = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "selected-institution");
            InstitutionId = Int32.Parse(institutionId);
            _entity = await _institutionService.GetAsync(InstitutionId);
            _emailDefinitionLists = await _emailDefinitionService.GetListAsync();
            _advisorsLists = await _advisorsService.GetListAsync("admissions");

            var statusData = await _statusService.GetListAsync(true);
            // Only statuses whose StatusTypeId is 15 or 20 reach the form; all others are dropped.
            _statusLists = statusData.Where(x => x.StatusTypeId == 15 || x.StatusTypeId == 20).ToList();
            _loadFailed = false;
        }
        catch
        {
            // With this flag set, HandleValidSubmit refuses to post, so a partly loaded or still
            // empty entity is never saved over real data.
            _loadFailed = true;
        }

        // This runs after a failure too; a fresh entity has no logo URL, so the default image is
        // shown.
        _applicantPortalLogoSource = _entity.ApplicantPortalLogoFileUrl ?? "global-university-logo.png";
    }

    private List<EmailDefinitionListModel> GetEmailData(string emailTypeCode)
    {
        // Returns a new list each call, which is empty when no definition has the given type code.
        return _emailDefinitionLists.Where(x => x.EmailTypeCode == emailTypeCode).ToList();
    }

    async Task HandleInputFileChange(InputFileChangeEventArgs e)
    {
        // Set state to show the new image file
        _file = e.File;

        // The preview uses a copy resized to fit 180 by 180 and capped at 512000 bytes when read.
        // The upload later sends the original file.
        var resizedImageFile = await _file.RequestImageFileAsync("image/jpg", 180, 180);
        _jsImageStream = resizedImageFile.OpenReadStream(maxAllowedSize: 512000);
        var _jsImageStreamRef = new DotNetStreamReference(stream: _jsImageStream);
        // Before the first render has imported the module, this check fails and _imageChanged
        // stays false, so the chosen file is not uploaded.
        if ((module != null))
        {
            await module.InvokeVoidAsync("setImageUsingStreaming", "showImageHere", _jsImageStreamRef);
            _showImagePlaceholder = false;
            _fileLabel = _file.Name;
            _imageChanged = true;
        }
    }

    private async Task HandleValidSubmit()
    {
        // The 4000-character limit is checked before anything is sent, so an over-long text saves
        // neither the settings nor the logo.
        if (!string.IsNullOrWhiteSpace(_entity.ApplicantPortalSignupInstructions) && _entity.ApplicantPortalSignupInstructions.Length > 4000)
        {
            notifier.Show(_loc["SIGNUP_INSTRUCTIONS_MUST_BE_UNDER_CHARACTERS_LONG"], "error");
            return;
        }

        if (_loadFailed)
        {
            notifier.Show(_loc["SAVE_FAILED"], "error");
            return;
        }

        using var httpClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");

        // The logo upload below runs even when this settings post fails.
        var response = await httpClient.PostAsJsonAsync($"Institutions/ApplicantPortalOptions", _entity);

        if (response.IsSuccessStatusCode)
        {
            notifier.Show(_loc["APPLICANT_PORTAL_SETTINGS_SAVED"], "success");
        }
        else
        {
            notifier.Show(_loc["SAVE_FAILED"], "error");
        }

        if (_imageChanged)
        {
            // 1024 * 15 * 1024 is 15,728,640 bytes (15 MiB), the read limit for the original file.
            var maxFileSize = 1024 * 15 * 1024;

            using var content = new MultipartFormDataContent();
            var fileContent = new StreamContent(_file.OpenReadStream(maxFileSize));

            fileContent.Headers.ContentType = new MediaTypeHeaderValue(_file.ContentType);
            // The part name is passed with its quotes included.
            content.Add(content: fileContent, name: "\"files\"", fileName: _file.Name);

            var uploadResponse =
                await httpClient.PostAsync("Institutions/ApplicantPortalLogo", content);

            if (!uploadResponse.IsSuccessStatusCode)
            {
                var result = await uploadResponse.Content.ReadAsStringAsync();
                notifier.Show(_loc["UPLOAD_OF_LOGO_IMAGE_FAILED"], "error");
            }
            else
            {
                notifier.Show(_loc["LOGO_IMAGE_UPLOADED"], "success");
            }
        }

        // The flag is cleared even after a failed upload, so the next submit skips the logo unless
        // a file is chosen again.
        _imageChanged = false;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // The module is imported only once; module stays null until this finishes.
            module = await _jsRuntime.InvokeAsync<IJSObjectReference>("import", "/js/image-handling.js");
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private void OnUploadHandler(UploadEventArgs e)
    {
        // Adds the stored token as the Authorization header on each Telerik upload request.
        e.RequestHeaders.Add("Authorization", _bearerToken);
    }
    /// <summary>
    /// This is set by HandleInputFileChange and read again by HandleValidSubmit for the upload.
    /// </summary>
    IBrowserFile _file;
    IJSObjectReference? module;
    Stream _jsImageStream;
}
