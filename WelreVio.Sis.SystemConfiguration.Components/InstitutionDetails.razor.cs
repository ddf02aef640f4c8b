/*
 * Code-behind for a Blazor form that edits an institution. It loads the record once per component
 * instance, or starts blank when id is 0. It merges the stored duplicate-check flags into a fixed
 * set of field keys and reads the AllowNonTerm system setting into the entity. On a valid submit
 * it serializes the flags, checks the student id option, adds or updates the institution, saves
 * AllowNonTerm, and uploads a newly chosen logo as multipart form data. The logo preview needs the
 * JavaScript module imported on first render, and the parent learns the form is closing through
 * OnFormClosing.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;
using Telerik.FontIcons;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Telerik.DataSource;
using System.Text.Json;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    public partial class InstitutionDetails
    {
        /// <summary>
        /// Used here only to read and write the AllowNonTerm system setting; the institution record
        /// itself goes through _institutionService.
        /// </summary>
        [Inject]
        private IInstitutionsService _institutionsService { get; set; } = null!;
        #region Parameters

        /// <summary>
        /// 0 means a new institution; any other value is loaded through
        /// _institutionService.GetAsync.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        /// <summary>
        /// Raised by OnClear and after a successful institution save, whether or not the settings
        /// save or logo upload that follow it succeeded.
        /// </summary>
        [Parameter]
        public EventCallback OnFormClosing { get; set; }

        #endregion Parameters

        #region Cascaded Parameters

        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = null!;

        [CascadingParameter]
        private bool isReadonly { get; set; }
        #endregion Cascaded Parameters
        #region State

        /// <summary>
        /// Holds the id of the first load; once set, OnParametersSetAsync returns early, so a later
        /// change to the id parameter does not reload the entity.
        /// </summary>
        private int? loadedId = null;
        private InstitutionModel _entity = new();
        private TelerikEditor HtmlEditor { get; set; } = null!;

        private List<IEditorTool> Tools { get; set; } = null!;

        private string _saveLogoUrl { set; get; } = null!;
       
        [Inject]
        private IJSRuntime _jsRuntime { get; set; } = null!;
        
        
        /// <summary>
        /// Preview source, falling back to the bundled default image when the entity has no logo
        /// URL.
        /// </summary>
        private string _logoSource { get; set; } = string.Empty;

        TelerikForm _form { get; set; } = new TelerikForm();

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        private bool _showImagePlaceholder { get; set; } = false;

        private string _fileLabel { get; set; } = null!;
              
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        
        [Inject]
        private IStudentIdService _studentIdService { get; set; } = null!;
        [Inject]
        private IInstitutionsService _institutionService { get; set; } = null!;

        /// <summary>
        /// Set only after the preview was pushed to the JS module; it gates the logo upload in
        /// HandleValidSubmit.
        /// </summary>
        private bool _imageChanged = false;
        [Inject]
        NavigationManager _navigationManager { get; set; } = null!;


        #endregion State

        async Task OnClear()
        {
            // Closes without saving anything.
            await OnFormClosing.InvokeAsync();
        }

        protected override void OnInitialized()
        {
            // Gives the HTML editor every built-in tool.
            Tools = EditorToolSets.All;

            // These keys are the only ones stored JSON can change, because unknown keys are
            // skipped on load; only PersonalEmail starts checked.
            duplicateFields.Add("PersonalEmail", true);
            duplicateFields.Add("FirstName", false);
            duplicateFields.Add("LastName", false);
            duplicateFields.Add("BirthDate", false);
            duplicateFields.Add("SSN", false);
            duplicateFields.Add("PhoneNumber", false);
            duplicateFields.Add("Address", false);
            duplicateFields.Add("PreferredName", false);
            duplicateFields.Add("City", false);
            duplicateFields.Add("State", false);
        }

        protected override async Task OnParametersSetAsync()
        {
            if (loadedId.HasValue)
                return;

            if (id == 0)
                _entity = new();
            else
            {

                // The record loaded here must exist, since the code below dereferences it without
                // a null check.
                _entity = await _institutionService.GetAsync(id);

                // Deserialize duplicate check fields when loading existing institution
                if (!string.IsNullOrWhiteSpace(_entity.DuplicateCheckFields))
                {
                    try
                    {
                        var deserialized = JsonSerializer.Deserialize<Dictionary<string, bool>>(_entity.DuplicateCheckFields);
                        if (deserialized != null)
                        {
                            foreach (var kvp in deserialized)
                            {
                                // Copying only known keys keeps the dictionary at exactly the ten
                                // entries added in OnInitialized.
                                if (duplicateFields.ContainsKey(kvp.Key))
                                {
                                    duplicateFields[kvp.Key] = kvp.Value;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // If deserialization fails, keep default values
                        Console.WriteLine($"Error: {ex.Message}");
                    }
                }

                // Forced to true even if the stored JSON said false, so at least one field is
                // always used in duplicate checks.
                duplicateFields["PersonalEmail"] = true; // Always true for email to ensure at least one field is set

            }

            // AllowNonTerm is a system setting, not the institution's: a new institution loads it
            // too, so its save writes back the stored value rather than the default false.
            var systemSettings = await _institutionsService.GetInstitutionSettingsAsync();

            // Only a value that bool.TryParse accepts overrides the entity: "True" sets true,
            // while "yes" leaves it unchanged. If the name appears more than once, the last
            // parsable entry wins.
            foreach (var setting in systemSettings)
                if (setting.Name == "AllowNonTerm" && bool.TryParse(setting.Value, out var result))
                    _entity.AllowNonTerm = result;

            _logoSource = _entity.LogoFileUrl ?? "global-university-logo.png";
            
            if (_entity != null)
            {
                // The flag is derived, not stored. For example, a blank format with a next value
                // of 1000 turns it on, and it is off only when both are empty.
                _entity.UseInstitutionStudentId = _entity.StudentIdNextValue.HasValue ||
                                                  !string.IsNullOrWhiteSpace(_entity.StudentIdFormat);
            }

            loadedId = id;
        }

        IJSObjectReference module;
        private Stream _jsImageStream;
        private async Task HandleInputFileChange(InputFileChangeEventArgs e)
        {

            _file = e.File;

            // Resizes the image to fit within 180 by 180 as JPEG for the preview. Reading more
            // than 512000 bytes from this stream fails.
            var browserFile = await _file.RequestImageFileAsync("image/jpg", 180, 180);
            _jsImageStream = browserFile.OpenReadStream(512000);
            var dotnetImageStream = new DotNetStreamReference(_jsImageStream);
            //send to js
            if (module != null)
            {
                // Draws the preview into the element "showImageHere". If the module has not been
                // imported yet, the file is kept but not marked as changed, so no upload happens.
                await module.InvokeVoidAsync("setImageUsingStreaming", "showImageHere", dotnetImageStream);
                _showImagePlaceholder = false;
                _fileLabel = _file.Name;
                _imageChanged = true;
            }
        }

        IBrowserFile _file;
        async Task HandleValidSubmit()
        {
            var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            try
            {
                // Serialize the duplicate check fields before saving
                duplicateFields["PersonalEmail"] = true; // Ensure email is always checked
                _entity.DuplicateCheckFields = JsonSerializer.Serialize(duplicateFields);

                HttpResponseMessage response;


                // When the option is on, both format and next value are required. The method
                // returns before any save, and _imageChanged stays set for the next attempt.
                if (_entity.UseInstitutionStudentId)
                {
                    if (string.IsNullOrWhiteSpace(_entity.StudentIdFormat) || _entity.StudentIdNextValue == null)
                    {
                        notifier.ShowError(_loc["STUDENT_ID_REQUIRED"]);
                        return;
                    }
                }

                // Clearing both values means the option loads back as off, given how
                // OnParametersSetAsync derives it.
                if (!_entity.UseInstitutionStudentId)
                {
                    _entity.StudentIdFormat = null;
                    _entity.StudentIdNextValue = null;
                }

                // A positive Id updates the record; an Id of 0 adds it.
                if (_entity.Id > 0)
                    response = await _institutionService.UpdateAsync(_entity);
                else
                    response = await _institutionService.AddAsync(_entity);

                if (response.IsSuccessStatusCode)
                {
                    // The AllowNonTerm setting is saved only after the institution save succeeds;
                    // a refused setting save is reported instead of the success.
                    var settingsResponse = await _institutionsService.SaveInstitutionSettingsAsync(
                        new()
                        {

                            new()
                            {
                                Name = "AllowNonTerm",
                                Value = _entity.AllowNonTerm.ToString()
                            }
                        });

                    // The success message depends on the settings save, even though the
                    // institution itself is already saved.
                    if (settingsResponse.IsSuccessStatusCode)
                        notifier.ShowSuccess(_loc["INSTITUTION_SAVED"]);
                    else
                        notifier.ShowError(_loc["FAILED_TO_SAVE"], await settingsResponse.Content.ReadAsStringAsync());
                    
                    // file upload post image file to server if a file has been chosen
                    if (_imageChanged)
                    {
                        // A new institution's logo goes to the id its add answered with.
                        if (_entity.Id == 0)
                            _entity.Id = (await response.Content.ReadFromJsonAsync<NewEntityIdResponseModel>())!.Id;

                        // 15 MB, that is 15,728,640 bytes. The original file is uploaded, not the
                        // resized preview stream.
                        var maxFileSize = 1024 * 1024 * 15;
                        var content = new StreamContent(_file.OpenReadStream(maxFileSize));
                        content.Headers.ContentType = new MediaTypeHeaderValue(_file.ContentType);

                        using var formData = new MultipartFormDataContent();
                        // The form field name is sent quoted as "files", together with the browser
                        // file name.
                        formData.Add(content, "\"files\"", _file.Name);

                        // Posts to the logo endpoint of the institution's id, which for a new
                        // institution is taken from the add response.
                        response = await client.PostAsync($"Institutions/{_entity.Id}/WebAppLogo", formData);

                        if (!response.IsSuccessStatusCode)
                        {
                            var error = await response.Content.ReadAsStringAsync();
                            notifier.ShowError(_loc["UPLOAD_LOGO_IMG_FAILED"], error);
                            
                        }  
                    }
                    
                     // Reached after any successful institution save, so errors shown above do not
                     // keep the form open.
                     await OnFormClosing.InvokeAsync();
                }
                else
                {
                    // The failed response body is shown as the error detail.
                    var error = await response.Content.ReadAsStringAsync();

                    notifier.ShowError(_loc["FAILED_TO_SAVE"], error);
                }

                // Runs after both the success and failure branches, but not after the early return
                // for a missing student id.
                _imageChanged = false;
            }
            finally
            {
                // A fresh named client is created for each submit and disposed here.
                client?.Dispose();
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {            
            if (firstRender)
            {
                // Imported only once; until this finishes, HandleInputFileChange skips the
                // preview.
                module = await _jsRuntime.InvokeAsync<IJSObjectReference>("import", "/js/image-handling.js");
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Maps a field name to whether it is used in duplicate checks, and is saved as JSON in
        /// DuplicateCheckFields, for example {"PersonalEmail":true,"FirstName":false,...}.
        /// </summary>
        private Dictionary<string, bool> duplicateFields = new Dictionary<string, bool>();

    }




}
