/*
 * Edits or creates one note for `applicantId`. Initialisation loads the applicant through the
 * service, then the note status list through the "AdmissionsAPI" client, and finally the existing
 * note when `noteId` is positive. Otherwise `entity` stays a blank model. Saving picks update or
 * add by the entity's `Id`. An OK or Created response shows a success message and navigates up one
 * level; any other status shows the response body as an error.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;

namespace WelreVio.Sis.Admissions.Components.Applicants;

public partial class ApplicantNotesDetails
{
    [Parameter] public int applicantId { get; set; }
    [Parameter] public int noteId { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IApplicantsService _service { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<WebApp.Shared.SharedResourceStrings> _loc { get; set; }
    private List<ReferenceItemModel> _noteStatusList { get; set; } = new();
    private ApplicantNoteModel entity { get; set; } = new();
    protected override async Task OnInitializedAsync()
    {
        // The result is discarded, but the call is awaited before the status list and note load.
        await _service.GetAsync(applicantId);
        using var client = _httpClientFactory.CreateClient("AdmissionsAPI");
        // This list supplies the choices that `HandleNoteStatusChange` writes into the entity.
        _noteStatusList = (await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/ApplicantNoteStatuses")).ToList();
        // `noteId` 0, as sent by the list's add button, keeps the blank entity with `Id` 0.
        if(noteId > 0)
        {
            entity = await _service.GetApplicantNote(applicantId, noteId);
        }
    }
    private void HandleNoteStatusChange(object item)
    {
        // The selected value arrives as `object`, and `Convert.ToInt32` turns a boxed number or
        // numeric string into the status id.
        entity.ApplicantNoteStatusId = Convert.ToInt32(item);
        this.StateHasChanged();
    }
    private void ReturnToList() => _navigationManager.NavigateUpOneLevel();
    private async Task SaveItem()
    {
        HttpResponseMessage response;
        // The choice rests on `entity.Id`: a loaded note with `Id` 7 is updated, while a blank one
        // with `Id` 0 is added.
        if (entity.Id > 0)
        {
            response = await _service.UpdateApplicantNoteAsync(applicantId, noteId, entity);
        }
        else
        {
            response = await _service.AddApplicantNoteAsync(applicantId, entity);
        }

        // Only 200 and 201 count as success. Any other status, such as 400, stays on the page and
        // reports the body text.
        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
        {
            notifier.ShowSuccess($"{_loc["APPLICANT_NOTE_SAVED"]}");
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            var error = await response.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", $"{error}");
        }
    }
}
