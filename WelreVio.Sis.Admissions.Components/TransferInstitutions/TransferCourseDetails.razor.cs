/*
 * Edits one transfer course belonging to a transfer institution. Initialization loads the course
 * list, then either fetches the existing course (when courseId is positive) or starts a blank
 * model tied to the institution. Saving chooses update or add from the model's Id and shows a
 * localized notice, raising OnSaved with the institution id on success. Closing reports false
 * through ShowCourseDetailsChanged so the parent can hide the details.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Admissions.Components.TransferInstitutions;

public partial class TransferCourseDetails : ComponentBase
{
    [Parameter]
    public int TransferInstitutionId { get; set; }

    [Parameter]
    public EventCallback<int> OnSaved { get; set; }

    [Parameter]
    public int courseId { get; set; }

    [Parameter]
    public bool ShowCourseDetails { get; set; }

    [Parameter]
    public EventCallback<bool> ShowCourseDetailsChanged { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    [Inject]
    private ICoursesService _courseService { get; set; }

    [Inject]
    private ITransferInstitutionsService _transferInstitutionService { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [CascadingParameter] private bool isReadonly { get; set; }

    private TransferCourseEditModel entity { get; set; } = new TransferCourseEditModel();

    private List<CourseListModel> _courses { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        _courses = await _courseService.GetListAsync();
        await ReloadEntity();
    }

    private async Task ReloadEntity()
    {
        // A courseId of zero or less means a new course; the blank model carries the institution
        // id so the later add request belongs to it.
        if (courseId > 0)
        {
            entity = await _transferInstitutionService.GetCourseAsync(TransferInstitutionId, courseId);
        }
        else
        {
            entity = new TransferCourseEditModel() { TransferInstitutionId = TransferInstitutionId };
        }
    }

    private async Task SaveItem()
    {
        HttpResponseMessage response;
        // An Id of zero or less means the model has not been stored yet, so it is added rather
        // than updated.
        if (entity.Id > 0)
        {
            response = await _transferInstitutionService.UpdateCourseAsync(TransferInstitutionId, entity);
        }
        else
        {
            response = await _transferInstitutionService.AddCourseAsync(TransferInstitutionId, entity);
        }
        // Only 200 and 201 count as success; any other status reads the response body as text,
        // shows it with the failure message and leaves OnSaved unraised.
        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["TRANSFER_COURSE_SAVED"]);
            await OnSaved.InvokeAsync(TransferInstitutionId);
        }
        else
        {
            var error = await response.Content.ReadAsStringAsync();

            notifier.ShowError($"{_loc["SAVE_FAILED"]}", error);
        }
    }

    private async Task OnClear()
    {
        await ShowCourseDetailsChanged.InvokeAsync(false);
    }

    private void HandleCourseChange(object value)
    {
        // A null selection clears the course and returns early, without calling StateHasChanged.
        if (value == null)
        {
            entity.CourseId = null;
            return;
        }

        // Convert.ToInt32 turns the picker's value into the id, for example the string "12"
        // becomes 12; a value it cannot convert throws.
        entity.CourseId = Convert.ToInt32(value);
        StateHasChanged();
    }
}
