/*
 * Backs the student detail page: it loads a student's details, that student's person record and
 * identifiers, shows identifier values masked, and writes edits back through named HTTP clients.
 * OnInitializedAsync and OnParametersSetAsync both lead to HandleRefresh, and _id tracks the last
 * loaded route id so a reload happens only when the id changes. GetIdTypes must run after entity
 * is loaded, because it uses entity.PersonId to fetch personEntity and _identificationTypes, which
 * the save path later sends back. Saving puts the person first, then the identifiers, then uploads
 * or deletes the profile picture; deleting removes the student and navigates to the root.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{id:int}/detail")]
    public partial class StudentDetail
    {
        /// <summary>
        /// Supplied by an enclosing component; every success and error message on this page goes
        /// through it.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        /// <summary>
        /// Student id from the route; OnParametersSetAsync compares it with _id to decide whether
        /// to reload.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        #region Services and Injection Items
        [Inject]
        private IIntegrationSectionsService _integrationService { get; set; }
        [Inject]
        private INewLeafIntegrationService _newLeafService { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IStudentsService _studentService { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        #endregion

        /// <summary>
        /// Replaced on each load; its PersonId keys every People request.
        /// </summary>
        StudentDetailModel entity { get; set; } = new StudentDetailModel();

        /// <summary>
        /// Filled by GetIdTypes and sent on save as the only element of the people array.
        /// </summary>
        private PersonEditModel personEntity { get; set; } = new PersonEditModel();
        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// DisplayValue is what the input shows, often a mask, while IdentificationValue holds the
        /// real value; the blur handler copies the display text back into the value.
        /// </summary>
        List<PersonIdentifierModel> _identificationTypes = new List<PersonIdentifierModel>();
        private TelerikForm _studentDetailsForm { get; set; } = new TelerikForm();

        private bool showStudentEdit { get; set; }
        /// <summary>
        /// Set in HandleRefresh; when true, the save first checks the FA servicer flags.
        /// </summary>
        private bool _useDja { get; set; }
        private bool isDeleting { get; set; } = false;
        private bool isConfirmDelete { get; set; } = false;

        private char ssnPromptChar = '*';
        /// <summary>
        /// Together with _file this chooses the picture step on save: changed with a file uploads
        /// it, changed with no file deletes the picture.
        /// </summary>
        private bool _imageChanged { get; set; } = false;

        IBrowserFile? _file;
        private string? _uploadResult { get; set; } = null!;

        /// <summary>
        /// Last id loaded.
        /// </summary>
        private int _id { get; set; } = 0;

        [Parameter]
        public int institutionId { get; set; }
        [Parameter]
        public int personId { get; set; }

        [CascadingParameter]
        public StudentHeader studentHeaderRef { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Recording the id before loading means the first OnParametersSetAsync sees no change,
            // so the page loads only once.
            _id = id;
            await HandleRefresh();
        }

        protected override async Task OnParametersSetAsync()
        {
            // When the same component is reused for a new route, such as going from student 5 to
            // student 7, _id is 5 and id is 7, so the page reloads.
            if (_id != id)
            {
                _id = id;
                await HandleRefresh();
            }
        }

        private async Task HandleRefresh()
        {
            entity = await _studentService.GetDetailsAsync(_id);
            // Rendering between the steps shows the details before the identifier requests finish.
            StateHasChanged();
            await GetIdTypes();
            StateHasChanged();

            var integrationSection = await _integrationService.GetIntegrationPreferencesAsync(3);

            // Any returns false on an empty list, so _useDja is false when no preference matches.
            _useDja = integrationSection.IntegrationPreferences.Any(w => w.Code == "studentfirstfa" && w.IsEnabled == true);
        }

        private async Task HandleEditStudentInfoClick()
        {
            // Clearing first keeps stale identifiers off screen while they reload.
            _identificationTypes = [];
            StateHasChanged();
            entity = await _studentService.GetDetailsAsync(id);
            StateHasChanged();
            await GetIdTypes();

            showStudentEdit = true;
            StateHasChanged();
        }

        private async Task HandleSaveStudentEdit()
        {
            if (_useDja)
            {
                // When either flag is set, the servicer student is fetched or created; a non-empty
                // Guid then forces SendtoFaServicer to true before the person is saved.
                if (personEntity.PushtoFaServicer == true || personEntity.SendtoFaServicer == true)
                {
                    var student = await _newLeafService.GetOrCreateStudentAsync(id);

                    if (student.Id != Guid.Empty)
                    {
                        personEntity.SendtoFaServicer = true;
                    }
                }
            }

            var httpClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            // The person is wrapped in a one-element array under "people".
            var response = await httpClient.PutAsJsonAsync("People", new { people = new[] { personEntity } });

            if (response.IsSuccessStatusCode)
            {
                // Identifiers are saved only after the person saves. On failure the edit form
                // stays open and the header is not refreshed.
                var success = await SaveIdentifyFieldValues();

                if (success)
                {
                    showStudentEdit = false;

                    await studentHeaderRef.RefreshStudentHeader();

                    entity = await _studentService.GetDetailsAsync(id);
                    await GetIdTypes();
                }

                // Picture handling follows a successful person save even when the identifier save
                // failed.
                if (_imageChanged && _file != null)
                {
                    // 1024 * 1024 * 15 = 15,728,640 bytes; a larger file makes the read fail.
                    var maxFileSize = 1024 * 1024 * 15; // 15 MB
                    _uploadResult = string.Empty;

                    var streamContent = new StreamContent(_file.OpenReadStream(maxFileSize));
                    streamContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(_file.ContentType);

                    using var content = new MultipartFormDataContent();
                    content.Add(content: streamContent, "\"files\"", _file.Name);

                    using var client = _httpClientFactory.CreateClient("StudentPortalAPI");

                    response = await client.PostAsync("Profile/ProfilePicture", content);

                    // A null result leaves _uploadResult as the empty string set above.
                    var result = await response.Content.ReadFromJsonAsync<WebApp.Shared.Models.UploadResultModel>();

                    if (result != null)
                    {
                        if (result.Uploaded == false)
                        {
                            _uploadResult = "Upload failed, error code: " + result.ErrorCode;
                        }
                    }
                }
                // This runs on a successful save with no file only when the picture was changed.
                if (_imageChanged && _file == null)
                {
                    using var client = _httpClientFactory.CreateClient("StudentPortalAPI");

                    response = await client.DeleteAsync("Profile/ProfilePicture");
                }
                // Reset so the next save does not repeat the upload or delete.
                _imageChanged = false;

                // Shown whenever the person saved, even if the identifier save or the upload
                // reported an error of its own.
                notifier.ShowSuccess(_loc["STUDENT_PROFILE_SAVED"]);
            }
            else
            {
                // The raw response body is passed to the error message.
                var result = await response.Content.ReadAsStringAsync();

                notifier.ShowError(_loc["SAVE_FAILED"], result);
            }
        }

        private async Task<bool> SaveIdentifyFieldValues()
        {
            // With no identifiers there is nothing to send, so the save counts as successful
            // without a request.
            if (_identificationTypes.Any() == false)
            {
                return true;
            }

            var httpClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            // Only id, type id and value are sent; DisplayValue stays on the client.
            var response = await httpClient.PutAsJsonAsync($"People/{entity.PersonId}/Identifiers", new
            {
                personId = entity.PersonId,
                identifiers = _identificationTypes.Select(s => new
                {
                    id = s.Id,
                    identificationTypeId = s.IdentificationTypeId,
                    identificationValue = s.IdentificationValue,
                })
            });

            if (!response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();

                notifier.ShowError("Identification Values Failed to Save", result);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Only entity is reloaded; personEntity and _identificationTypes keep their edited values
        /// until HandleEditStudentInfoClick reloads them.
        /// </summary>
        private async Task HandleCancelStudentEdit()
        {
            showStudentEdit = false;
            entity = await _studentService.GetDetailsAsync(id);
            StateHasChanged();
        }

        /// <summary>
        /// Here id is an identification type id, which hides the route property of the same name.
        /// </summary>
        private void HandleViewIconHover(int id, bool show)
        {
            var identifier = _identificationTypes.FirstOrDefault(w => w.IdentificationTypeId == id);
            if (identifier is null)
            {
                return;
            }

            // For example, a value "123" shows "123" while show is true and ten asterisks
            // otherwise; an empty value shows the localized EMPTY text in parentheses either way.
            identifier.DisplayValue = string.IsNullOrEmpty(identifier.IdentificationValue)
                ? $"({_loc["EMPTY"]})"
                : show
                    ? identifier.IdentificationValue
                    : "**********";
        }

        private async Task GetIdTypes()
        {
            var httpClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            // Both requests depend on entity.PersonId, so entity must already be loaded.
            personEntity = await httpClient.GetFromJsonAsync<PersonEditModel>($"People/{entity.PersonId}");

            _identificationTypes = await httpClient.GetFromJsonAsync<List<PersonIdentifierModel>>($"People/{entity.PersonId}/Identifiers");

            _identificationTypes.ForEach(item =>
            {
                // Values start masked; the hover and focus handlers reveal them.
                item.DisplayValue = item.IdentificationValue.IsEmpty()
                ? $"({_loc["EMPTY"]})"
                : "**********";
            });
        }

        private void HandleIdentifierOnFocus(int id)
        {
            var identifier = _identificationTypes.FirstOrDefault(w => w.IdentificationTypeId == id);
            if (identifier is null)
            {
                return;
            }

            // Showing the real value on focus lets the user edit it rather than the mask.
            identifier.DisplayValue = identifier.IdentificationValue;
        }

        private void HandleIdentifierOnBlur(int id)
        {
            var identifier = _identificationTypes.FirstOrDefault(w => w.IdentificationTypeId == id);
            if (identifier is null)
            {
                return;
            }

            // Whatever the user typed becomes the value that SaveIdentifyFieldValues sends.
            identifier.IdentificationValue = identifier.DisplayValue;

            // After blur the value is masked again, except that an SSN-coded identifier shows an
            // empty string instead of asterisks.
            identifier.DisplayValue = identifier.IdentificationValue.IsEmpty()
                        ? $"({_loc["EMPTY"]})"
                        : identifier.IdentificationTypeCode.Equals("SSN", StringComparison.InvariantCultureIgnoreCase)
                            ? ""
                            : "**********";
        }

        private async Task OnDelete()
        {
            isDeleting = true;
            var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
            try
            {
                // The delete uses entity.Id from the loaded details, not the route id.
                var response = await httpClient.DeleteAsync($"Students/{entity.Id}");
                isDeleting = false;
                isConfirmDelete = false;
                if (response.IsSuccessStatusCode)
                {
                    notifier.ShowSuccess(_loc["STUDENT_DELETED"]);
                    // Goes to the root without a full page reload and without replacing the
                    // history entry.
                    _navigationManager.NavigateTo("/", false, false);
                }
                else
                {
                    var result = await response.Content.ReadAsStringAsync();

                    notifier.ShowError(_loc["DELETE_FAILED"], result);
                }
            }
            catch (Exception ex)
            {
                // Covers failures that produce no response, such as a failed connection, by
                // showing the exception message.
                notifier.ShowError($"{_loc["DELETE_FAILED"]}  {ex.Message}");
            }
        }
    }
}
