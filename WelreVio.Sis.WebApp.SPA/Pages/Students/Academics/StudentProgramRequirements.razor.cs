/*
 * Shows a student's program requirements: the program categories assigned to the student and their
 * courses, compared against the courses and categories of the student's program catalog.
 * RefreshPage loads the student first, because every later request builds its URL from the
 * student's Id, ProgramId and CatalogId. RefreshList then loads the student's categories before
 * GetProgramCategoriesAsync, because each catalog category's AllowAddCategory flag is computed
 * against that list. Each add or remove handler posts or deletes through the "AcademicsAPI"
 * client. On success it shows a notification and reloads the list; on failure it shows the
 * response body as an error.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.SPA.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

[Layout(typeof(StudentLayout))]
[Route("/students/{id:int}/programrequirements")]
public partial class StudentProgramRequirements
{
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStudentsService _studentService { get; set; }
    /// <summary>
    /// Every academics request creates the named "AcademicsAPI" client, so each call's relative URL
    /// is resolved against that client's configuration.
    /// </summary>
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    
    /// <summary>
    /// Student id from the route, constrained to an integer by the route template.
    /// </summary>
    [Parameter] public int id { get; set; }
    
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] public bool _isReadonly { get; set; }
    [CascadingParameter] public RoutingAuthorizationComponent RoutingAuthRef { get; set; }

    /// <summary>
    /// Starts as an empty model so OnParametersSetAsync can compare its Id with the route id before
    /// any data is loaded.
    /// </summary>
    private StudentDetailModel student = new();
    private List<StudentProgramCategoryModel> studentCategories = new();
    private List<StudentCourseModel> studentCourses = new();
    
    /// <summary>
    /// programCourses holds the catalog's course rows, each carrying its category fields;
    /// programCategories is derived from them in GetProgramCategoriesAsync.
    /// </summary>
    private ProgramCourseResponseModel[] programCategories = Array.Empty<ProgramCourseResponseModel>();
    private ProgramCourseResponseModel[] programCourses = Array.Empty<ProgramCourseResponseModel>();
    private bool addStudentCategoryEnabled { get; set; }
    private IEnumerable<ProgramCourseResponseModel> selectedProgramCategories { get; set; } = new List<ProgramCourseResponseModel>();
    private bool addProgramCategoryEnabled { get; set; }
    private bool showProgramCategoryGrid { get; set; }
    private string creditOrClock { get; set; }
    
    /// <summary>
    /// Grid whose expanded rows RefreshList saves before reloading and restores afterwards.
    /// </summary>
    private TelerikGrid<StudentProgramCategoryModel> StudentCategoriesGrid { get; set; }
            
    protected override async Task OnInitializedAsync()
    {
        await RefreshPage();
    }
    
    protected override async Task OnParametersSetAsync()
    {
        // A reload happens only when the route id differs from the loaded student's Id. For
        // example, navigating from student 5 to student 7 reloads, while a parameter set with the
        // same id does nothing.
        if (id != student.Id)
        {
            // The Id is updated before the await, so a parameter set arriving during the reload
            // already compares against the new id.
            student.Id = id;
            await RefreshPage();
        }
    }

    private async Task RefreshPage()
    {
        student = await _studentService.GetAsync(id);
        // Only the code "H" selects the hours label; any other value, including null, gets the
        // credits label.
        creditOrClock = student.ProgramClockOrCredit == "H" ? _loc["HOURS"] : _loc["CREDITS"];
        await RefreshList();
    }

    private async Task RefreshList()
    {
        // The state is captured before the reload because the grid rows are replaced with new
        // instances.
        var state = StudentCategoriesGrid.GetState();
        var saveExpandedItems = new List<StudentProgramCategoryModel>(state.ExpandedItems);
        
        var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
        studentCategories = await httpClient.GetFromJsonAsync<List<StudentProgramCategoryModel>>($"Students/{student.Id}/ProgramCategories");
        
        // Must run after studentCategories is replaced, since it marks which catalog categories
        // the student already has.
        await GetProgramCategoriesAsync();
        
        // Adding a category requires a status type of 30 or more and fewer student categories than
        // catalog categories. For example, 3 of 5 enables it, and 5 of 5 disables it.
        addStudentCategoryEnabled = student.StatusTypeId >= 30 
                                    && studentCategories.Count() < programCategories.Count();
        
        // Restore expanded items
        state.ExpandedItems = new List<StudentProgramCategoryModel>();
        foreach (var expandedItem in saveExpandedItems)
        {
            // Matching is by CatalogProgramCategoryId because the reloaded rows are new objects.
            // Expanded rows whose category no longer exists are dropped.
            var item = studentCategories.FirstOrDefault(w => w.CatalogProgramCategoryId == expandedItem.CatalogProgramCategoryId);
            if (item != null)
            {
                state.ExpandedItems.Add(item);
            }
        }
        await StudentCategoriesGrid.SetStateAsync(state);
    }

    private async Task GetProgramCategoriesAsync()
    {
        var courses = await _studentService.GetCourseListAsync(id, false);
        // Sorted by course code for display.
        studentCourses = courses.OrderBy(o => o.CourseCode).ToList();
        
        var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
        programCourses = await httpClient.GetFromJsonAsync<ProgramCourseResponseModel[]>($"Programs/{student.ProgramId}/catalogs/{student.CatalogId}/courses");
        
        // Each course row is reduced to its category fields. Distinct collapses the repeats only
        // as far as ProgramCourseResponseModel's equality treats these new objects as equal. The
        // result is ordered by category type id, then by name.
        programCategories = programCourses
            .Select(s => new ProgramCourseResponseModel()
            {
                CatalogProgramCategoryId = s.CatalogProgramCategoryId,
                CatalogProgramCategoryTypeId = s.CatalogProgramCategoryTypeId,
                CatalogProgramCategoryTypeName = s.CatalogProgramCategoryTypeName,
                CategoryName = s.CategoryName
            })
            .Distinct()
            .OrderBy(o => o.CatalogProgramCategoryTypeId)
            .ThenBy(o => o.CategoryName)
            .ToArray();
        
        foreach (var category in programCategories)
        {
            // A category can be added only when the student does not already have it.
            category.AllowAddCategory = !studentCategories.Any(w => w.CatalogProgramCategoryId == category.CatalogProgramCategoryId);
        }
    }

    private void HandleSelectedItemChange(IEnumerable<ProgramCourseResponseModel> items)
    { 
        // The selection is stored even when null. The enable flag changes only for a single
        // selection and otherwise keeps its previous value.
        selectedProgramCategories = items;

        if (items == null) return;
        if (items.Count() != 1) return;
        var item = items.First();
        addProgramCategoryEnabled = !studentCategories.Any(w => w.CatalogProgramCategoryId == item.CatalogProgramCategoryId);
    }

    private void HandleAddCategoryClick()
    {
        showProgramCategoryGrid = true;
    }

    /// <summary>
    /// Here id is the category id; it hides the component's route id inside this method.
    /// </summary>
    private async Task HandleRemoveCategoryClick(int id)
    {
        var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
        var response =
            await httpClient.DeleteAsync($"Students/{student.Id}/ProgramCategories/{id}");

        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["CATEGORY_REMOVED_SUCCESSFULLY"]);
            await RefreshList();
        }
        else
        {
            var content = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["ERROR_REMOVING_CATEGORY"], content);
        }
    }

    private async Task HandleAddSelectedCategoryClick(int id)
    {
        // An id not among the derived catalog categories is ignored without a request.
        var category = programCategories.FirstOrDefault(w => w.CatalogProgramCategoryId == id);
        if (category == null) return;

        var req = new StudentProgramCategoryModel()
        {
            StudentId = student.Id,
            CatalogProgramCategoryId = category.CatalogProgramCategoryId,
            CatalogProgramCategoryTypeId = category.CatalogProgramCategoryTypeId,
            CategoryName = category.CategoryName
        };
        
        var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
        var response =
            await httpClient.PostAsJsonAsync($"Students/{student.Id}/ProgramCategories", req);

        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["CATEGORY_ADDED_SUCCESSFULLY"]);
            // Disables the add button until another single selection re-enables it.
            addProgramCategoryEnabled = false;
            await RefreshList();
        }
        else
        {
            var content = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["ERROR_ADDING_CATEGORY"], content);
        }
    }

    private async Task HandleRemoveCourseClick(int categoryId, int? courseId)
    {
        // A row without a course id has nothing to delete and is ignored.
        if (courseId == null) return;
        var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
        var response =
            await httpClient.DeleteAsync($"Students/{student.Id}/ProgramCategories/{categoryId}/Courses/{courseId.Value}");

        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["COURSE_REMOVED_SUCCESSFULLY"]);
            await RefreshList();
        }
        else
        {
            var content = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["ERROR_REMOVING_COURSE"], content);
        }
    }
    
    private async Task HandleAddSelectedCourseClick(int categoryId, int? courseId)
    {
        if (courseId == null) return;
        // The course must match both the category and the course id, and the catalog row is posted
        // unchanged as the request body.
        var course = programCourses.FirstOrDefault(w => w.CatalogProgramCategoryId == categoryId && w.CourseId == courseId);
        if (course == null) return;
        
        var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
        var response =
            await httpClient.PostAsJsonAsync($"Students/{student.Id}/ProgramCategories/{categoryId}/Courses", course);

        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["COURSE_ADDED_SUCCESSFULLY"]);
            addProgramCategoryEnabled = false;
            await RefreshList();
        }
        else
        {
            var content = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["ERROR_ADDING_COURSE"], content);
        }
    }
    
    private async Task HandleRefreshClick()
    {
        await RefreshList();
    }
    
    /// <summary>
    /// Reloads the course list and the catalog categories only. It does not refetch the student's
    /// categories, recompute addStudentCategoryEnabled or touch the grid state.
    /// </summary>
    private async Task HandleRefreshProgramClick()
    {
        await GetProgramCategoriesAsync();
    }
}
