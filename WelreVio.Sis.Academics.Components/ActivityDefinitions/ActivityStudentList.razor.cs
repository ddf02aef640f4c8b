/*
 * Shows and edits the students of one activity definition, whose id comes from the route. On first
 * render RefreshStudents loads the student rows and the activity, then decides whether paging is
 * needed. SaveHandler copies each row's status, letter grade and schedule into one message and
 * PUTs it to the named "AcademicsAPI" client. It returns to the activity list only when the save
 * succeeds, while ClearHandler returns without saving.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using System.Net.Http.Json;

namespace WelreVio.Sis.Academics.Components.ActivityDefinitions;

[Route("/academics/activities/{id:int}")]
public partial class ActivityStudentList
{
    [Inject] private NavigationManager _navigationManager { get; set; }  
    [Inject] private IStudentsService _studentService { get; set; }
    [Inject] private IActivityDefinitionsService _activityDefinitionService { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

    private int _pageSize { get; set; } = 15;
   
    private ActivityDefinitionEditModel _currentActivity { get; set; } = new();
    private List<StudentActivityModel> _data = [];
    [Parameter]
    public int id { get; set; }

    [CascadingParameter]
    private bool isReadonly { get; set; }

    private bool _pageable { get; set; }

    private SelectOptionModel[] _statusList = new List<SelectOptionModel>() {
      new(){Name = "Pending", Code = "P"},
      new(){Name = "Scheduled", Code = "S"},
      new(){Name = "Completed", Code = "C"},
      new(){Name = "Cancelled", Code = "X"},
    }.ToArray();

    private SelectOptionModel[] _letterGrades = new List<SelectOptionModel>() {
      new (){Name = "A", Id = 1},
      new (){Name = "B", Id = 2},
      new (){Name = "C", Id = 3},
      new (){Name = "D", Id = 4},
      new (){Name = "F", Id = 5},
    }.ToArray();

    protected override async Task OnInitializedAsync()
    {
      await RefreshStudents();
    }

    public async Task RefreshStudents()
    {
        _data = await _activityDefinitionService.GetStudentsByActivityAsync(id);
        _currentActivity = await _activityDefinitionService.GetAsync(id);
        // Paging turns on only when the rows exceed the page size: 15 rows stay on one page, 16
        // rows turn paging on.
        _pageable = _data.Count() > _pageSize;
    }

    private void HandleStudentNameClick(int studentId)
    {
        // The path has no leading slash, so it resolves against the app's base URI.
        _navigationManager.NavigateTo($"students/{studentId}/activities");
    }

    private async Task SaveHandler()
    {
      var httpActivityClient = _httpClientFactory.CreateClient("AcademicsAPI");

      var message = BuildFinalActivitiesModel();

      var httpResponse= await httpActivityClient.PutAsJsonAsync<PostFinalActivitiesModel>($"ActivityDefinitions/{id}/Students", message);
      // Only an exact 200 navigates away; any other status, including 204, leaves the user on the
      // page with no message.
      if(httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
      {
        _navigationManager.NavigateTo("academics/activities", false, false);
      };
    }

    private PostFinalActivitiesModel BuildFinalActivitiesModel()
    {
      var message = new PostFinalActivitiesModel(){
        ActivityId = id
      };

      // Every loaded row is sent, edited or not, so the values held in _data at save time are what
      // the server receives.
      foreach(var item in _data )
      {
        message.StudentActivities.Add(new StudentFinalActivityMessage(){
          StudentId = item.StudentId,
          Status = item.Status,
          LetterGradeId = item.LetterGradeId,
          ActivityScheduleId = item.ActivityScheduleId
        });
      }
      return message;
    }

    private void ClearHandler()
    {
      _navigationManager.NavigateTo("academics/activities", false, false);
    }
}
