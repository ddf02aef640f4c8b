/*
 * Shows the students enrolled in one course section, taken from the route id. On initialization it
 * builds the link back to the section, then RefreshHandler loads the roster and the section
 * details through the "AcademicsAPI" client. The handler sorts the students by name, decides
 * whether paging is needed and collects their ids, which turns on email sending when any exist.
 * Clicking a student's name opens that student's courses page.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;

namespace WelreVio.Sis.Academics.Components.Scheduling;

[Route("/academics/scheduling/{id:int}/roster")]
public partial class SchedulingClassRoster
{
    #region Parameters
    int _pageSize { get; set; } = 15;
    [Parameter] public int id { get; set; }
    TermCourseSectionModel _courseSection { get; set; } = new();
    StudentRosterModel[] _data { get; set; } = [];
    [Inject] NavigationManager _navigationManager { get; set; }
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [CascadingParameter] bool isReadonly { get; set; }
    private bool _pageable { get; set; }
    private string courseLink { get; set; }
    private bool ViewEmailPage { get; set; }
    private string Area { get; set; } = "Academics";
    private string EmailOrigin { get; set; } = "ClassRoster";
    private bool _sendEnabled { get; set; }
    List<int> studentIds { get; set; } = new();
    #endregion

    protected override async Task OnInitializedAsync()
    {
        courseLink = $"academics/scheduling/{id}";

        await RefreshHandler();
    }

    public async Task RefreshHandler()
    {
        var client = _httpClientFactory.CreateClient("AcademicsAPI");

        // The roster is sorted by FullName, so both the display and studentIds follow name order.
        var rosterData = await client.GetFromJsonAsync<StudentRosterModel[]>($"TermCourseSections/{id}/Students");
        _data = rosterData.OrderBy(o => o.FullName).ToArray();

        var res = await client.GetFromJsonAsync<TermCourseSectionModel>($"TermCourseSections/{id}");
        _courseSection = res!;

        // Paging starts only above the page size: 16 students turn it on, while 15 leave it off.
        _pageable = _data.Length > _pageSize;

        // A new list is built on each refresh, so ids from an earlier load are not carried over.
        studentIds = new List<int>();
        foreach (var item in _data)
        {
            studentIds.Add(item.StudentId);
        }

        if (studentIds.Count() > 0)
        {
            _sendEnabled = true;
        }
    }

    private void SendEmailHandler()
    {
        // The email view opens only after a load has found at least one student.
        if (_sendEnabled)
        {
            ViewEmailPage = true;
        }
    }

    private void HandleStudentNameClick(int studentId, int courseId, int stcsId)
    {
        // Only studentId is used in the route.
        _navigationManager.NavigateTo($"students/{studentId}/courses");
    }
}
