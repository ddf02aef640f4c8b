using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

public partial class StudentCourseDetails
{
    [Inject] private IUsersService _userService { get; set; } = null!;
    [Inject] private ITermsService _termService { get; set; } = null!;
    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private IGradeScalesService _gradeScaleService { get; set; } = null!;
    [Inject] private ICoursesService _courseService { get; set; } = null!;
    [Inject] private ITermCourseSectionsService _termCourseSectionService { get; set; } = null!;
    [Inject] private IStudentsService _studentService { get; set; } = null!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    private List<TermCourseSectionModel> termCourseSections { get; set; } = new List<TermCourseSectionModel>();
    private IEnumerable<TermCourseSectionModel> selectedTermCourseSections { get; set; } = new List<TermCourseSectionModel>();

    private GradeScaleEditModel gradeScale { get; set; } = new GradeScaleEditModel();
    private List<LetterGradeEditModel> dropGradeLetters { get; set; } = new List<LetterGradeEditModel>();
    private SelectOptionModel[] _dropOptions { get; set; } = [];
    private StudentCourseModel Model { get; set; } = new StudentCourseModel();
    private List<TermCourseSectionGradeScaleModel> availableGradeScales { get; set; } = new List<TermCourseSectionGradeScaleModel>();
    private StudentDetailModel student { get; set; } = new StudentDetailModel();
    private TermEditModel selectedTerm { get; set; } = new TermEditModel();
    private CourseEditModel _course { get; set; } = new CourseEditModel();

    #region Form Actions
    private string removeGradeReason { get; set; } = string.Empty;

    private PrerequisiteModel prerequisiteData { get; set; } = new PrerequisiteModel();
    private List<RuleResult> prereqRuleResults { get; set; } = new();

    /// <summary>
    /// Validates the post-grade form and sends the grade. Each failed check shows one error and
    /// returns before isPosting is set, so the page is never left in a posting state by a
    /// validation error.
    /// </summary>
    private async Task HandleCompletePostGradeClick()
    {
        if (Model != null)
        {
            if (postingOtherGrade)
            {
                // If posting grade to any other term besides our true term, they have to choose
                if (gradingTermId == 0)
                {
                    notifier.ShowError(_loc["PLEASE_SELECT_A_TERM"]!);
                    return;
                }

                if (gradingTermId == Model.RegisteredTermId)
                {
                    notifier.ShowError(_loc["PLEASE_SELECT_A_DIFFERENT_TERM"]!);
                    return;
                }
            }

            // Check interdependent form fields.
            if (showDropCourseForm)
            {
                if (_selectedDropOption == 0)
                {
                    notifier.ShowError(_loc["PLEASE_SELECT_DROPPED_OR_WITHDRAWN"]!);
                    return;
                }
                // If a drop option is selected, status date is required.
                if (!Model.StatusDateOnly.HasValue)
                {
                    notifier.ShowError(_loc["STATUS_DATE_IS_REQUIRED"]!);
                    return;
                }
                // The status date is sent as midnight UTC of the chosen day. A zero offset keeps
                // the stored date from shifting to the previous or next day under the browser's
                // time zone.
                Model.StatusDate = new DateTimeOffset(Model.StatusDateOnly!.Value, new TimeOnly(0, 0), TimeSpan.Zero);
                // First throws if no drop option has this Id. The nonzero check above only rules
                // out the unselected value, so the selected Id must come from _dropOptions.
                Model.Status = _dropOptions.First(w => w.Id == _selectedDropOption).Code;
            }
            else
            {
                // Without a drop option, the grade is posted with the "CG" status code, and any
                // earlier status is overwritten.
                Model.Status = "CG";
            }

            isPosting = true;
            // A section id is sent only when posting to the registered term. For another term it
            // is null, and the course and gradingTermId identify the target.
            var response = await _studentService.PostStudentGrade(studentId, !postingOtherGrade ? Model.StudentTermCourseSectionId : null, Model.CourseId, gradingTermId, "", Model.NumericGrade, Model.LetterGrade, Model.Comment, Model.Status, Model.StatusDateOnly, Model.CanRetake);

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["GRADE_POSTED"]!);
                // isPosting is cleared after navigating away, so it stays true during the
                // navigation call.
                _navigationManager.NavigateTo($"/students/{studentId}/courses", false, false);
                isPosting = false;
                return;
            }

            // The raw response body goes into the error notice so the server's reason is visible.
            // isPosting is cleared so the form can be resubmitted.
            var errorResponse = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["GRADE_POSTING_FAILED"]!, errorResponse);
            isPosting = false;
        }
    }

    /// <summary>
    /// Opens the remove-grade prompt with a blank reason and a cleared deleting flag, so text from
    /// an earlier attempt is not reused.
    /// </summary>
    private void HandleRemoveGradeClick()
    {
        // Reset variables
        isRemovingCourseGrade = false;
        isDeleting = false;
        this.removeGradeReason = string.Empty;

        if (Model != null)
        {
            isRemovingCourseGrade = true;
            return;
        }

        notifier.ShowError("This grade can't be removed at this time. Please try again later.");
    }

    private void HandleCloseRemoveCourseGradeClick()
    {
        isRemovingCourseGrade = false;
    }
    /// <summary>
    /// The reason is checked before the Model null check and before isDeleting is set. A blank or
    /// whitespace-only reason never reaches the service.
    /// </summary>
    private async Task HandleRemoveGradeCompletedClick()
    {
        if (string.IsNullOrWhiteSpace(removeGradeReason))
        {
            notifier.ShowError("A reason is required to remove a grade. Please specify a reason to continue.");
            return;
        }

        isDeleting = true;

        if (Model != null)
        {
            // The reason is stored as the model's Comment and sent as the removal comment.
            Model.Comment = removeGradeReason;
            // The .Value access throws if the model has no StudentTermCourseSectionId. Removal
            // needs an existing section record.
            var response = await _studentService.RemoveStudentGrade(studentId, Model.StudentTermCourseSectionId!.Value, Model.CourseId, gradingTermId, Model.SectionCode, Model.Comment);
            if (response.IsSuccessStatusCode)
            {
                var data = await response.Content.ReadFromJsonAsync<PostStudentFinalGradeResponse>();

                notifier.ShowSuccess(_loc["GRADE_REMOVED"]!);
                _navigationManager.NavigateTo($"/students/{studentId}/courses", false, false);
            }
            else
            {
                var errorResponse = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["GRADE_REMOVAL_FAILED"]!, errorResponse);
            }
        }
        else
        {
            notifier.ShowError("This grade can't be removed at this time. Please try again later.");
        }

        // Both flags are reset on every path that gets past the reason check, which closes the
        // prompt after success or failure.
        isDeleting = false;
        isRemovingCourseGrade = false;
    }
    /// <summary>
    /// Sets the letter grade. When the code matches a letter on the current scale, CanRetake
    /// becomes the inverse of IncludeEarned. For example, a letter with IncludeEarned false allows
    /// a retake. An unknown code leaves CanRetake unchanged.
    /// </summary>
    private void HandleFinalLetterGradeChanged(string grade)
    {
        Model.LetterGrade = grade;
        if (gradeScale != null && !string.IsNullOrEmpty(grade))
        {
            var gradeLetter = gradeScale.LetterGrades.FirstOrDefault(w => w.Code == grade);
            if (gradeLetter != null)
            {
                Model.LetterGrade = gradeLetter.Code;
                Model.CanRetake = !gradeLetter.IncludeEarned;
            }
        }
    }
    private void HandleCloseForm()
    {
        _navigationManager.NavigateTo($"/students/{studentId}/courses", false, false);
    }
    /// <summary>
    /// Copies the list into a new List instance, so anything comparing by reference sees a changed
    /// collection. The items themselves stay the same.
    /// </summary>
    private void HandleIsAuditValueChange()
    {
        var currentArray = termCourseSections!.ToArray();
        termCourseSections = currentArray.ToList();
    }
    private class AddStudentCourseResponseModel
    {
        public bool IsOk { get; set; }
        public StudentCourseModel? Data { get; set; }
    }
    private class PostStudentFinalGradeResponse
    {
        public int StudentTermCourseSectionId { get; set; }
        public bool IsSuccess { get; set; }
        public string? Message { get; set; }
    }
    #endregion
}
