using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.Financial;
using WelreVio.Sis.WebApp.Shared.Models.Securities;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Security;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Layout;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Primitives;
using System.Linq;
using System.Net.Http.Json;
using System.Security.Claims;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

[Layout(typeof(StudentLayout))]
[Route("/students/{studentId:int}/courses/{id:int}/{sectionId:int?}")]
public partial class StudentCourseDetails
{
    [Inject] private IUsersService _userService { get; set; } = default!;
    [Inject] private ITermsService _termService { get; set; } = default!;
    [Inject] NavigationManager _navigationManager { get; set; } = default!;
    [Inject] IGradeScalesService _gradeScaleService { get; set; } = default!;
    [Inject] ICoursesService _courseService { get; set; } = default!;
    [Inject] ITermCourseSectionsService _termCourseSectionService { get; set; } = default!;
    [Inject] IStudentsService _studentService { get; set; } = default!;
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    [Parameter] public int studentId { get; set; }
    [Parameter] public int id { get; set; }
    [Parameter] public int? sectionId { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
    [CascadingParameter] public DialogFactory dialogs { get; set; } = default!;
    [CascadingParameter] private bool isReadonly { get; set; }

    private int? loadedSectionId;
    private int loadedId;
    private int loadedStudentId;
    private bool showPrerequisites;
    private bool showRegistrationForm;
    private bool showPostGradeForm;
    private bool postingOtherGrade;
    private bool showDropCourseForm;
    private int defaultDropOptionId;
    private int _selectedDropOption;
    int gradingTermId { get; set; }
    private bool isRemovingCourseGrade;
    private TelerikWindow? _removeCourseGradeWindow;
    private bool isPosting;
    private bool loadingTcs;
    private bool isDeleting;
    string postGradeLabel { get; set; } = default!;
    bool _allowReqOverride;
    bool isOnRegistrationHold;
    bool _allowRegHoldOverride;
    bool includePastTerms;

    protected override async Task OnInitializedAsync()
    {
        // The Ids 1 and 2 are the values HandleDropCourseClick assigns for drop and withdraw.
        _dropOptions =
        [
            new SelectOptionModel
            {
                Name = _loc["DROPPED"],
                Code = "ID",
                Id = 1
            },
            new SelectOptionModel
            {
                Name = _loc["WITHDRAWN"],
                Code = "IW",
                Id = 2
            }
        ];
        _selectedDropOption = defaultDropOptionId;

        var userSettings = await _userService.GetSettingsAsync();
        // Each override permission is granted only when the user setting holds the exact string
        // "True" that bool.ToString produces; a missing setting means no override.
        var setting = userSettings.FirstOrDefault(w => w.Name == "REGISTRATION_REQUISITE_OVERRIDE");

        _allowReqOverride = setting is not null && setting.Value == true.ToString();

        setting = userSettings.FirstOrDefault(w => w.Name == "REGISTRATION_HOLD_OVERRIDE");

        _allowRegHoldOverride = setting is not null && setting.Value == true.ToString();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Reload only when a route value actually changed; Blazor calls this on every parent
        // render, so without the check each re-render would refetch the student and course. A null
        // section and section 0 compare equal here.
        if (loadedStudentId != studentId || loadedId != id || loadedSectionId.GetValueOrDefault() != sectionId.GetValueOrDefault())
        {
            loadedSectionId = sectionId;
            loadedStudentId = studentId;
            loadedId = id;
            await RefreshStudentCourse();
        }
    }

    private async Task RefreshStudentCourse()
    {
        // Get student details
        student = await _studentService.GetAsync(studentId);

        if (sectionId == null)
        {
            // Without a section in the route the course is loaded in its registration shape; with
            // one, the registered course for that section is loaded.
            Model = await _studentService.GetCourseForRegistrationAsync(studentId, id, loadedSectionId);
        }
        else
        {
            Model = await _studentService.GetCourseAsync(studentId, id, loadedSectionId);
        }

        // Render before the null check so the page reflects a missing course instead of showing
        // the previous one.
        StateHasChanged();

        if (Model == null)
        {
            return;
        }

        _course = await _courseService.GetAsync(Model.CourseId);

        await SetAvailableGradeScales();
    }

    private async Task HandleCourseSectionSelectionChanged(GridStateEventArgs<TermCourseSectionModel> args)
    {
        if (Model == null)
        {
            return;
        }

        if (selectedTermCourseSections != null && selectedTermCourseSections.Any())
        {
            Model.TermCourseSectionId = selectedTermCourseSections.First().Id;
            await SetAvailableGradeScales();
        }
        else
        {
            Model.GradeScaleId = null;
        }

    }

    private async Task SetAvailableGradeScales()
    {
        availableGradeScales = new List<TermCourseSectionGradeScaleModel>();
        if (Model.TermCourseSectionId != null)
        {
            var termCourseSectionSelected = await _termCourseSectionService.GetAsync(Model.TermCourseSectionId.Value);
            if (termCourseSectionSelected.GradeScales.Count > 0)
            {
                availableGradeScales = termCourseSectionSelected.GradeScales;
            }
        }

        // When the section defines no grade scales, offer a single scale taken from the course, or
        // from the student when the course has none. Id 0 marks this entry as not belonging to the
        // section.
        if (availableGradeScales.Count == 0)
        {
            if (_course?.GradeScaleId != null)
            {
                gradeScale = await _gradeScaleService.GetAsync(_course.GradeScaleId.Value);
            }
            else
            {
                gradeScale = await _gradeScaleService.GetAsync(student.GradeScaleId);
            }

            if (gradeScale is not null)
            {
                availableGradeScales =
                [
                    new()
                    {
                        GradeScaleId = gradeScale.Id,
                        Name = gradeScale.Name,
                        Id = 0
                    }
                ];
            }
        }

        // Keep the current scale only if it is still offered for the chosen section; otherwise
        // fall back to the first available one, or null when none exist.
        if (!availableGradeScales.Any(w => w.GradeScaleId == Model.GradeScaleId.GetValueOrDefault()))
        {
            Model.GradeScaleId = availableGradeScales.FirstOrDefault()?.GradeScaleId;
        }

        // Drop letters come from gradeScale, which is only reloaded in the fallback branch above,
        // so with section-defined scales it keeps whatever scale was loaded last.
        dropGradeLetters = gradeScale == null ? [] : gradeScale.LetterGrades.Where(x => x.IsDropGrade).ToList();
    }

    private async Task HandleCoreqItemClick(CourseLinkListModel item)
    {
        var response = await _studentService.AddCourse(studentId, item.LinkedCourseId, false);

        if (response.IsSuccessStatusCode)
        {
            var obj = await response.Content.ReadFromJsonAsync<AddStudentCourseResponseModel>();

            if (obj.IsOk)
            {
                _navigationManager.NavigateTo($"/students/{studentId}/courses/{obj.Data.Id}");
                return;
            }
        }

        notifier.ShowError(_loc["ERROR_NAVIGATING_TO_COREQUISITE_COURSE"]);
    }

    private async Task HandleUnregisterCourseClick()
    {
        if (Model != null)
        {
            if (Model.TermCourseSectionId != null)
            {
                var response = await _termCourseSectionService.UnregisterStudentSelectedCourse(Model.TermCourseSectionId.Value, studentId);

                if (await notifier.IsOkResponse(response, _loc["COURSE_UNREGISTERED"]))
                {
                    _navigationManager.NavigateTo($"/students/{studentId}/courses");
                }
            }
        }
    }

    private void HandlePostPriorCourseGradeClick()
    {
        // A prior grade starts without a term; HandleGradingTermChange sets one and loads the
        // student's grade scale for it.
        gradingTermId = 0;
        showRegistrationForm = false;
        showPostGradeForm = true;
        postingOtherGrade = true;
        postGradeLabel = _loc["POST_PRIOR_GRADE"];
    }

    private async Task HandleViewPrerequisitesClick()
    {
        _course = await _courseService.GetAsync(Model.CourseId);

        var response = await _studentService.GetCoursePrerequisites(studentId, Model.CourseId);

        if (response.IsSuccessStatusCode)
        {
            var result = await response.Content.ReadFromJsonAsync<PrerequisiteModel>();
            prerequisiteData = result;

            if (prerequisiteData != null && prerequisiteData.GroupResults.Any())
            {
                // Handle specific message case   
                if (prerequisiteData.Message == "No Prerequisites for this course.")
                {
                    notifier.ShowSuccess(_loc["NO_PREREQUISITES"]);
                    return;
                }

                prereqRuleResults = prerequisiteData
                    .GroupResults
                    .SelectMany(g => g.RuleResults)
                    .ToList();

                showPrerequisites = true;

                StateHasChanged();
            }
            else
            {
                notifier.ShowSuccess(_loc["NO_PREREQUISITES"]);
            }
        }
    }

    private void HandleClosePrerequisitesClick()
    {
        showPrerequisites = false;
    }

    private async Task HandleRegisterCourseClick()
    {
        showRegistrationForm = true;
        showPostGradeForm = false;
        postingOtherGrade = false;
        showDropCourseForm = false;
        await RefreshTermCourseSections();
    }

    private async Task RefreshTermCourseSections()
    {
        // Show the loading state before the fetch starts, so the grid reflects it while waiting.
        loadingTcs = true;
        StateHasChanged();
        var list = await _termCourseSectionService.GetByCourseAsync(Model.CourseId, student.CampusId, true);

        // Sections coded "-" are never offered for registration.
        list = list.Where(w => w.SectionCode != "-").ToList();

        if (!includePastTerms)
        {
            // Unless past terms are requested, only sections that have not yet ended are offered;
            // sections are then listed earliest first.
            list = list.Where(w => w.EndDate >= DateTime.Now).ToList();
        }
        
        termCourseSections = list.OrderBy(o => o.StartDate).ToList();
        loadingTcs = false;
        StateHasChanged();
    }

    private async Task HandleRefreshClick()
    {
        await RefreshTermCourseSections();
    }

    private async Task HandleOverrideAndRegisterClick()
    {
        // The flag stays set on Model for every later registration attempt on this page until the
        // course is reloaded.
        Model.OverrideRequisteChecks = true;

        // Status "PC" takes the confirm path using the section already on the model; any other
        // status registers into the section picked in the grid.
        if (Model.Status == "PC")
        {
            await HandleConfirmCourseClick();
        }
        else
        {
            await HandleCompleteRegisterCourseClick();
        }
    }

    private async Task HandleOverrideRequisiteAndRegisterClick()
    {
        Model.OverrideRequisteChecks = true;

        if (Model.Status == "PC")
        {
            await HandleConfirmCourseClick();
        }
        else
        {
            await HandleCompleteRegisterCourseClick();
        }

    }

    private async Task HandleCompleteRegisterCourseClick()
    {
        // Cleared before each attempt so the hold-override option appears only when this attempt
        // failed because of a hold.
        isOnRegistrationHold = false;

        if (Model != null)
        {
            if (selectedTermCourseSections != null && selectedTermCourseSections.Any())
            {
                if (!Model.GradeScaleId.HasValue)
                {
                    notifier.ShowError(_loc["SELECT_A_GRADE_SCALE"]);

                    return;
                }

                var tcsId = selectedTermCourseSections.First().Id;
                var response = await _termCourseSectionService.RegisterStudent(tcsId, studentId, Model.IsAudit, Model.Comment, Model.OverrideRegistrationHold, Model.OverrideRequisteChecks, Model.GradeScaleId);

                if (response.IsSuccessStatusCode)
                { 
                    var result = await response.Content.ReadFromJsonAsync<RegisterResponse>();
                    
                    // The section id from the response goes into loadedSectionId before
                    // navigating, so OnParametersSetAsync finds the route unchanged and skips a
                    // second reload.
                    loadedSectionId = result.Id;
                    showRegistrationForm = false;
                    showPostGradeForm = false;
                    showPrerequisites = false;
                     
                    _navigationManager.NavigateTo($"/students/{studentId}/courses/{id}/{loadedSectionId}");

                    // A failed corequisite check still leaves the student registered; it is
                    // reported as a warning, not an error.
                    if(result.Message == "COREQUISITE_CHECK_FAILED")
                    {
                        notifier.ShowWarning(_loc[result.Message]);
                    } 
                }
                else
                {
                    var errorMessage = await response.Content.ReadAsStringAsync();

                    // A hold is detected only by this text appearing in the error body.
                    if (errorMessage.Contains("REGISTRATIONHOLD"))
                    {
                        isOnRegistrationHold = true;
                    }

                    notifier.ShowError(_loc["REGISTRATION_FAILED"], errorMessage);
                }
            }
        }
    }

    private async Task HandleConfirmCourseClick()
    {
        if (Model != null)
        {
            if (Model.TermCourseSectionId != null)
            {
                // Confirmation never registers as audit, whatever Model.IsAudit holds.
                var response = await _termCourseSectionService.RegisterStudent(Model.TermCourseSectionId.Value, studentId, false, Model.Comment, Model.OverrideRegistrationHold, Model.OverrideRequisteChecks, Model.GradeScaleId);

                if (await notifier.IsOkResponse(response, _loc["COURSE_REGISTERED"]))
                {
                    showPrerequisites = false;

                    await RefreshStudentCourse();
                }
            }
        }
    }

    private async Task HandleRemoveCourseClick()
    {
        if (Model != null)
        {
            await _termCourseSectionService.UnregisterStudentSelectedCourse(Model.TermCourseSectionId!.Value, studentId);

            notifier.ShowSuccess(_loc["COURSE_REMOVED"]);

            // Clearing the loaded section means the route change is picked up, so the page reloads
            // for the course list.
            loadedSectionId = null;
            _navigationManager.NavigateTo($"/students/{studentId}/courses");

            await RefreshStudentCourse();
        }
    }

    private async Task HoldOverrideRegHoldAndRegisterClick()
    {
        Model.OverrideRegistrationHold = true;

        if (Model.Status == "PC")
        {
            await HandleConfirmCourseClick();
        }
        else
        {
            await HandleCompleteRegisterCourseClick();
        }
    }

    private async Task HandleEditCourseClick()
    {
        if (Model != null)
        {
            if (Model.TermCourseSectionId != null)
            {
                var response = await _termCourseSectionService.UpdateStudentCourseAsync(Model, studentId);

                if (await notifier.IsOkResponse(response))
                {
                    notifier.ShowSuccess(_loc["COURSE_UPDATED"]);

                    _navigationManager.NavigateTo($"/students/{studentId}/courses");
                }
                else
                {
                    var errorMessage = await response.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["UPDATE_FAILED"], errorMessage);
                }

                await RefreshStudentCourse();
            }
        }
    }

    private async Task HandlePostCourseGradeClick()
    {
        // Grades are posted against the term the course is registered in, or 0 when there is none.
        gradingTermId = Model.RegisteredTermId.GetValueOrDefault();
        showRegistrationForm = false;
        showPostGradeForm = true;
        isPosting = false;
        postingOtherGrade = false;
        showDropCourseForm = false;
        postGradeLabel = _loc["POST_GRADE"];

        // Scale precedence: the student course's own scale, then the course's, then the student's.
        var gradeScaleId = await DefineGradeScale();

        gradeScale = await _gradeScaleService.GetAsync(gradeScaleId);
        Model.SelectedGradeScale = gradeScale != null ? gradeScale.Name : _loc["NO_GRADE_SCALE_DEFINED"];
    }

    async Task<int> DefineGradeScale()
    {
        // The value is always replaced by one of the branches below.
        int? gradeScaleId = 0;
        var courseModel = await _courseService.GetAsync(Model.CourseId);

        if (Model.GradeScaleId.HasValue)
        {
            gradeScaleId = Model.GradeScaleId;
        }
        else if (courseModel.GradeScaleId.HasValue)
        {
            gradeScaleId = courseModel.GradeScaleId;
        }
        else
        {
            gradeScaleId = student.GradeScaleId;
        }

        return gradeScaleId.Value;
    }

    private async Task HandleDropCourseClick()
    {
        selectedTerm = await _termService.GetAsync(Model.RegisteredTermId.GetValueOrDefault());

        showPostGradeForm = true;
        showDropCourseForm = true;
        // Reset to unselected first, so a stale choice never carries over when the term has no
        // dates.
        _selectedDropOption = 0;
        Model.Comment = "";
        postGradeLabel = _loc["DROP_COURSE"];

        // Only calendar days are compared, so the deadline day itself still counts as before.
        var currentTime = DateTime.Now.Date;

        if (selectedTerm.AddDropEndDate.HasValue)
        {
            // After the add/drop end date the drop becomes a withdrawal (2); on or before it, a
            // plain drop (1). Without that date the registration end date is used, then the term
            // start date; with none of them the option stays unselected (0).
            _selectedDropOption = currentTime > selectedTerm.AddDropEndDate.Value.Date ? 2 : 1;
        }
        else if (selectedTerm.RegistrationEndDate.HasValue)
        {
            _selectedDropOption = currentTime > selectedTerm.RegistrationEndDate.Value.Date ? 2 : 1;
        }
        else if (selectedTerm.StartDate.HasValue)
        {
            _selectedDropOption = currentTime > selectedTerm.StartDate.Value.Date ? 2 : 1;
        }
    }

    private async Task HandleGradingTermChange(int id)
    {
        // Prior grades always use the student's grade scale, not the course's.
        gradeScale = await _gradeScaleService.GetAsync(student.GradeScaleId);

        gradingTermId = id;
    }

    private void HandleNumericFinalGradeChanged(decimal? numericGrade)
    {
        Model.NumericGrade = numericGrade;

        if (gradeScale != null && numericGrade is not null)
        {
            // Pick the letter whose score band contains the number; where bands overlap, the
            // highest grade points wins. For example, with A 90–100 and B 80–90, a score of 90
            // gives A.
            var letterGrade = gradeScale.LetterGrades
                .OrderByDescending(o => o.GradePoints)
                .FirstOrDefault(w => w.LowScore <= numericGrade.Value && w.HighScore >= numericGrade.Value);

            // When no band matches, the previous letter grade and retake flag stay as they were.
            if (letterGrade is not null)
            {
                Model.LetterGrade = letterGrade.Code;
                // A letter that does not count toward earned credit leaves the course open for
                // retake.
                Model.CanRetake = !letterGrade.IncludeEarned;
            }
        }
    }

    private void HandleNumericGradeChanged(decimal? numericGrade)
    {
        Model.NumericGrade = numericGrade;
    }

    private void HandleCancelPostClick()
    {
        showRegistrationForm = false;
        showPostGradeForm = false;
        postingOtherGrade = false;
        showDropCourseForm = false;
    }
}
