/*
 * Edits one certification record, either as a standalone page routed by certification id or
 * embedded in a student view that passes StudentId and two-way binds ViewDetails. On
 * initialization it loads grade and subject reference lists, then loads the record (or starts a
 * blank one), applies the parent's student and fetches that student's program enrollments. Saving
 * chooses update or add from the entity's Id and then closes the editor the same way OnClear does:
 * navigating up when standalone, or setting ViewDetails back to false for the parent.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Extensions;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Web.Shared.Student;

namespace WelreVio.Sis.CareerServices.Components.Certifications;

[Route("/careerservices/certifications/{id:int}")]
public partial class CertificationDetails
{
    [Parameter]
    public int id { get; set; }

    [Parameter]
    public int StudentId { get; set; }

    /// <summary>
    /// Holds the student id loaded with an existing record; it stays 0 for new records, so
    /// HandleProgramSelect has nothing to restore then.
    /// </summary>
    public int OriginalStudentId { get; set; }

    [Parameter]
    public bool ViewDetails { get; set; }

    [Parameter]
    public EventCallback<bool> ViewDetailsChanged { get; set; }

    [Inject]
    private IStudentsService _studentsService { get; set; } = default!;

    [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; } = null!;

    [Inject]
    private ICertificationsService _service { get; set; } = default!;

    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;

    private CertificationEditModel _entity { get; set; } = new();
    private List<ReferenceItemModel> _grades { get; set; } = new();
    private List<ReferenceItemModel> _certificationSubjects { get; set; } = new();
    private List<StudentQueryResponseModel> _studentsList { get; set; } = new();
    private List<StudentProgramEnrollmentModel> _programsList { get; set; } = new();

    [CascadingParameter]
    private bool isReadonly { get; set; }

    private string ProgramName
    {
        // Matches an enrollment's Id against the entity's StudentId and yields an empty string
        // when nothing matches or no enrollments are loaded yet.
        get { return _programsList?.FirstOrDefault(x => x.Id == _entity.StudentId)?.ProgramName ?? string.Empty; }
    }

    private async Task OnClear()
    {
        // A StudentId of 0 means the standalone page; otherwise the parent controls visibility
        // through the ViewDetails binding.
        if (StudentId == 0)
        {
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            ViewDetails = false;
            await ViewDetailsChanged.InvokeAsync(ViewDetails);
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // The named client is disposed once both reference lists are fetched, one after the other.
        using (var client = _httpClientFactory.CreateClient("CareerServicesAPI"))
        {
            _grades = await client.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/Grades");
            _certificationSubjects = await client.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/CertificationSubjects");
        }


        // An id of 0 starts a new record instead of loading one.
        if (id == 0)
        {
            _entity = new CertificationEditModel();
        }
        else
        {
            _entity = await _service.GetAsync(id);
            OriginalStudentId = _entity.StudentId;
        }

        // A nonzero parent StudentId overrides the loaded record's student, so embedded editing
        // always targets the parent's student.
        if (StudentId != 0) { _entity.StudentId = StudentId; }

        // Enrollments are fetched here only for existing records; new records get them through
        // HandleStudentChange.
        if (id > 0) { _programsList = await _studentsService.GetStudentEnrollments(_entity.StudentId); }

    }

    private async Task HandleStudentChange(object value)
    {
        // The value must be a boxed int or the cast throws; values of 0 or less keep the previous
        // program list.
        _entity.StudentId = (int)value;
        if (_entity.StudentId > 0)
        {
            _programsList = await _studentsService.GetStudentEnrollments(_entity.StudentId);
        }
    }

    private async Task SaveItem()
    {
        HttpResponseMessage response;
        // A positive Id means the record already exists and is updated; otherwise it is added.
        if (_entity.Id > 0)
        {
            response = await _service.UpdateAsync(_entity);
        }
        else
        {
            response = await _service.AddAsync(_entity);
        }

        // Only 200 and 201 count as success, so a 204 reply would show its body as a save error.
        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
        {

            //main list - add to list case
            if (StudentId == 0)
            {
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                ViewDetails = false;
                await ViewDetailsChanged.InvokeAsync(ViewDetails);
            }

            notifier.ShowSuccess(_loc["SAVED"]);
        }
        else
        {
            var error = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["SAVE_FAILED"], error);
        }
    }
    public void HandleProgramSelect(int value)
    {
        // Example: a value of 0 with OriginalStudentId 42 sets StudentId back to 42; positive
        // values change nothing.
        if (value <= 0 && OriginalStudentId > 0) { _entity.StudentId = OriginalStudentId; }
    }
    public void HandleProgramNameChange(string value)
    {
        //intentionally do nothing
    }
}
