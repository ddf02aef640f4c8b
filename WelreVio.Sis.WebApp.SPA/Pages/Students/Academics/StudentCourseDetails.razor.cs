/*
 * Runs the page for one student's course record: it loads the record named by the route, works out
 * which grade scales apply, and lets staff register the student into a section, confirm, edit or
 * remove the registration, post a grade, or drop, withdraw or remove a grade. OnInitializedAsync
 * builds the drop options and reads the user's override settings once. OnParametersSetAsync calls
 * RefreshStudentCourse only when the route values change, and that method calls
 * SetAvailableGradeScales. Model, student, _course and gradeScale are shared by the handlers,
 * which assume a load has already run. The show* flags choose which form is shown, and most
 * handlers that write data navigate away when they succeed.
 */
using WelreVio.Fluent;
using WelreVio.Models;
using WelreVio.Sis.Academics.Models;
using WelreVio.Sis.SystemConfiguration.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.VisualBasic;
using Telerik.SvgIcons;
using ListBoxReorderMode = Telerik.Blazor.Components.ListBoxReorderMode;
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
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Primitives;
using System.Linq;
using System.Net.Http.Json;
using System.Security.Claims;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{studentId:int}/courses/{id:int}/{sectionId:int?}")]
    public partial class StudentCourseDetails : ComponentBase
    {
        private const int StatusScheduled = 1;
        /// <summary>
        /// Ids of the two entries in _dropOptions. HandleDropCourseClick chooses between them by
        /// date, and HandleCompletePostGradeClick maps the chosen Id back to that option's Code to
        /// set Model.Status.
        /// </summary>
        private const int dropId = 1;
        private const int withdrawId = 2;

        [Inject] private IUsersService _userService { get; set; } = null!;
        [Inject] private ITermsService _termService { get; set; } = null!;
        [Inject] private NavigationManager _navigationManager { get; set; } = null!;
        [Inject] private IGradeScalesService _gradeScaleService { get; set; } = null!;
        [Inject] private ICoursesService _courseService { get; set; } = null!;
        [Inject] private ITermCourseSectionsService _termCourseSectionService { get; set; } = null!;
        [Inject] private IStudentsService _studentService { get; set; } = null!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        /// <summary>
        /// With no sectionId in the route the course is loaded for registration; with one, the
        /// existing section registration is loaded.
        /// </summary>
        [Parameter] public int studentId { get; set; }
        [Parameter] public int id { get; set; }
        [Parameter] public int? sectionId { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
        [CascadingParameter] public DialogFactory dialogs { get; set; } = default!;
        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// Route values from the last load, so OnParametersSetAsync reloads only when one of them
        /// changes. loadedSectionId is also the section id passed to the student service, and the
        /// registration and removal handlers overwrite it.
        /// </summary>
        private int? loadedSectionId;
        private int loadedId;
        private int loadedStudentId;
        private bool showPrerequisites;
        private bool showRegistrationForm;
        private bool showPostGradeForm;
        private bool postingOtherGrade;
        private bool showDropCourseForm;
        private int defaultDropOptionId;
        /// <summary>
        /// Id of the chosen drop option. 0 means none is chosen, and HandleCompletePostGradeClick
        /// rejects that while the drop form is open.
        /// </summary>
        private int _selectedDropOption;
        /// <summary>
        /// Term the grade is posted to. HandlePostCourseGradeClick sets the registered term,
        /// HandlePostPriorCourseGradeClick resets it to 0 so a term must be picked, and
        /// HandleGradingTermChange stores the user's pick.
        /// </summary>
        int gradingTermId { get; set; }
        private bool isRemovingCourseGrade;
        private TelerikWindow? _removeCourseGradeWindow;
        private bool isPosting;
        private bool loadingTcs;
        private bool isDeleting;
        /// <summary>
        /// Heading of the shared grade/drop form, set from a localized key by whichever handler
        /// opens the form.
        /// </summary>
        string postGradeLabel { get; set; } = default!;
        /// <summary>
        /// The two override permissions come from user settings. isOnRegistrationHold is set when a
        /// registration attempt fails because of a hold.
        /// </summary>
        bool _allowReqOverride;
        bool isOnRegistrationHold;
        bool _allowRegHoldOverride;
        /// <summary>
        /// When false, RefreshTermCourseSections hides sections whose end date has passed.
        /// </summary>
        bool includePastTerms;

        /// <summary>
        /// Runs once per component instance, so the drop options and override permissions are not
        /// read again when route parameters change.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Each option's Code ("ID" or "IW") is what gets written to Model.Status when a drop
            // is posted.
            _dropOptions =
            [
                new SelectOptionModel
                {
                    Name = _loc["DROPPED"],
                    Code = "ID",
                    Id = dropId
                },
                new SelectOptionModel
                {
                    Name = _loc["WITHDRAWN"],
                    Code = "IW",
                    Id = withdrawId
                }
            ];
            _selectedDropOption = defaultDropOptionId;

            var userSettings = await _userService.GetSettingsAsync();
            var setting = userSettings.FirstOrDefault(w => w.Name == "REGISTRATION_REQUISITE_OVERRIDE");

            // true.ToString() is "True", so the comparison is case-sensitive: a setting stored as
            // "true" does not grant the override, and a missing setting counts as false.
            _allowReqOverride = setting is not null && setting.Value == true.ToString();

            setting = userSettings.FirstOrDefault(w => w.Name == "REGISTRATION_HOLD_OVERRIDE");

            _allowRegHoldOverride = setting is not null && setting.Value == true.ToString();
        }

        protected override async Task OnParametersSetAsync()
        {
            // GetValueOrDefault treats a missing section and section 0 as equal. Moving from
            // /students/5/courses/9 to /students/5/courses/9/12 changes 0 to 12 and reloads, while
            // a pass that only changes cascading values does not.
            if (loadedStudentId != studentId || loadedId != id || loadedSectionId.GetValueOrDefault() != sectionId.GetValueOrDefault())
            {
                // Recorded before the await, so a parameter pass that arrives during the load with
                // the same values does not start a second load.
                loadedSectionId = sectionId;
                loadedStudentId = studentId;
                loadedId = id;
                await RefreshStudentCourse();
            }
        }

        /// <summary>
        /// Loads the student, then the course record. It renders as soon as Model is set so the
        /// form shows before the course and grade-scale lookups finish. A null Model stops here and
        /// leaves _course and the scales from the previous load.
        /// </summary>
        private async Task RefreshStudentCourse()
        {
            // Get student details
            student = await _studentService.GetAsync(studentId);

            // The route's sectionId picks the endpoint, but loadedSectionId is what gets passed.
            // The two differ after HandleRemoveCourseClick clears loadedSectionId before
            // reloading.
            if (sectionId == null)
            {
                Model = await _studentService.GetCourseForRegistrationAsync(studentId, id, loadedSectionId);
            }
            else
            {
                Model = await _studentService.GetCourseAsync(studentId, id, loadedSectionId);
            }

            StateHasChanged();

            if (Model == null)
            {
                return;
            }

            // Needed by SetAvailableGradeScales, which falls back to the course's own grade scale.
            _course = await _courseService.GetAsync(Model.CourseId);

            await SetAvailableGradeScales();
        }

        /// <summary>
        /// The first selected grid row becomes the record's section, and the scales are recomputed
        /// for it. An empty selection clears GradeScaleId, so HandleCompleteRegisterCourseClick
        /// refuses to register until a scale is chosen again.
        /// </summary>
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

        /// <summary>
        /// Precedence is the selected section's scales, then the course's scale, then the student's
        /// scale. Model.GradeScaleId is kept if it is in the resulting list and otherwise replaced
        /// by the first entry. For example, if the section offers scales 3 and 7, a current id of 5
        /// becomes 3 and a current id of 7 stays.
        /// </summary>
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
                    // The fallback scale is wrapped as a single list entry with Id 0, since it is
                    // built here rather than read from a section.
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

            // A null GradeScaleId compares as 0, so it is replaced unless an entry's GradeScaleId
            // is 0. It becomes null when no scale was found at all.
            if (!availableGradeScales.Any(w => w.GradeScaleId == Model.GradeScaleId.GetValueOrDefault()))
            {
                Model.GradeScaleId = availableGradeScales.FirstOrDefault()?.GradeScaleId;
            }

            // Drop letters come from the chosen scale; the fallback branch above has loaded it
            // already, a section-defined one is loaded here.
            if (Model.GradeScaleId != null && gradeScale?.Id != Model.GradeScaleId)
            {
                gradeScale = await _gradeScaleService.GetAsync(Model.GradeScaleId.Value);
            }

            // Only letters flagged as drop grades are offered. The list is empty when no scale
            // could be loaded.
            dropGradeLetters = gradeScale == null ? [] : gradeScale.LetterGrades.Where(x => x.IsDropGrade).ToList();
        }

        /// <summary>
        /// Adds the linked course for this student and opens its record with no section in the
        /// route. A non-success status and an IsOk of false both fall through to the same error
        /// message.
        /// </summary>
        private async Task HandleCoreqItemClick(CourseLinkListModel item)
        {
            var response = await _studentService.AddCourse(studentId, item.LinkedCourseId, false);

            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadFromJsonAsync<AddStudentCourseResponseModel>();

                if (result.IsOk)
                {
                    _navigationManager.NavigateTo($"/students/{studentId}/courses/{result.Data.Id}");
                    return;
                }
            }

            notifier.ShowError(_loc["ERROR_NAVIGATING_TO_COREQUISITE_COURSE"]);
        }

        /// <summary>
        /// Needs an existing section. The page returns to the course list only when IsOkResponse
        /// reports success.
        /// </summary>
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

        /// <summary>
        /// Opens the grade form for a term other than the registered one. gradingTermId is reset to
        /// 0 so a term must be picked, and postingOtherGrade makes the post send no section
        /// registration id.
        /// </summary>
        private void HandlePostPriorCourseGradeClick()
        {
            gradingTermId = 0;
            showRegistrationForm = false;
            showPostGradeForm = true;
            postingOtherGrade = true;
            postGradeLabel = _loc["POST_PRIOR_GRADE"];
        }

        /// <summary>
        /// Fetches the course again, then the student's prerequisite results. A non-success
        /// response shows nothing.
        /// </summary>
        private async Task HandleViewPrerequisitesClick()
        {
            _course = await _courseService.GetAsync(Model.CourseId);

            var response = await _studentService.GetCoursePrerequisites(studentId, Model.CourseId);

            if (response.IsSuccessStatusCode)
            {
                prerequisiteData = await response.Content.ReadFromJsonAsync<PrerequisiteModel>();

                // An empty result and the service's exact no-prerequisites message both give the
                // same success notice instead of opening the panel.
                if (prerequisiteData != null && prerequisiteData.GroupResults.Any())
                {
                    // Handle specific message case   
                    if (prerequisiteData.Message == "No Prerequisites for this course.")
                    {
                        notifier.ShowSuccess(_loc["NO_PREREQUISITES"]);
                        return;
                    }

                    // Rules from every group are flattened into one list, so two groups with 2 and
                    // 3 rules give 5 rows.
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

        /// <summary>
        /// Opens the registration form, closes the other forms, and loads the sections the student
        /// can choose from.
        /// </summary>
        private async Task HandleRegisterCourseClick()
        {
            showRegistrationForm = true;
            showPostGradeForm = false;
            postingOtherGrade = false;
            showDropCourseForm = false;
            await RefreshTermCourseSections();
        }

        /// <summary>
        /// Fetches the course's sections for the student's campus and drops those whose SectionCode
        /// is "-". Unless includePastTerms is set, it also hides sections whose EndDate is before
        /// the local DateTime.Now, then sorts by start date. loadingTcs is true only while the
        /// fetch runs.
        /// </summary>
        private async Task RefreshTermCourseSections()
        {
            loadingTcs = true;
            StateHasChanged();
            var list = await _termCourseSectionService.GetByCourseAsync(Model.CourseId, student.CampusId, true);

            list = list.Where(w => w.SectionCode != "-").ToList();

            if (!includePastTerms)
            {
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

        /// <summary>
        /// Sets the requisite override on Model, where it stays for later attempts during this
        /// load. A record in "PC" status is confirmed into its existing section; any other status
        /// goes through full section registration.
        /// </summary>
        private async Task HandleOverrideAndRegisterClick()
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

        /// <summary>
        /// Takes the same path as HandleOverrideAndRegisterClick.
        /// </summary>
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

        /// <summary>
        /// Does nothing when no section is selected, and stops when no grade scale is set. It
        /// registers into the first selected section with the audit, comment, override and scale
        /// values from Model.
        /// </summary>
        private async Task HandleCompleteRegisterCourseClick()
        {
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

                        // Registration that fails only the corequisite check still succeeds: the
                        // page moves to the new section's URL and then shows a warning.
                        loadedSectionId = result.Id;
                        showRegistrationForm = false;
                        showPostGradeForm = false;
                        showPrerequisites = false;

                        _navigationManager.NavigateTo($"/students/{studentId}/courses/{id}/{loadedSectionId}");

                        if(result.Message == "COREQUISITE_CHECK_FAILED")
                        {
                            notifier.ShowWarning(_loc[result.Message]);
                        } 
                    }
                    else
                    {
                        // The raw response body is shown to the user. If it contains
                        // "REGISTRATIONHOLD", isOnRegistrationHold is set; it is cleared again at
                        // the start of the next attempt.
                        var errorMessage = await response.Content.ReadAsStringAsync();

                        if (errorMessage.Contains("REGISTRATIONHOLD"))
                        {
                            isOnRegistrationHold = true;
                        }

                        notifier.ShowError(_loc["REGISTRATION_FAILED"], errorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Registers into the record's existing section with audit off, then reloads the record in
        /// place instead of navigating.
        /// </summary>
        private async Task HandleConfirmCourseClick()
        {
            if (Model != null)
            {
                if (Model.TermCourseSectionId != null)
                {
                    var response = await _termCourseSectionService.RegisterStudent(Model.TermCourseSectionId.Value, studentId, false, Model.Comment, Model.OverrideRegistrationHold, Model.OverrideRequisteChecks, Model.GradeScaleId);

                    if (await notifier.IsOkResponse(response, _loc["COURSE_REGISTERED"]))
                    {
                        showPrerequisites = false;

                        await RefreshStudentCourse();
                    }
                }
            }
        }

        /// <summary>
        /// Assumes the record has a section. On failure it returns with no success message; on
        /// success it clears loadedSectionId, navigates to the list and reloads.
        /// </summary>
        private async Task HandleRemoveCourseClick()
        {
            if (Model != null)
            {
                var response = await _termCourseSectionService.UnregisterStudentSelectedCourse(Model.TermCourseSectionId!.Value, studentId);

                if (!await notifier.IsOkResponse(response))
                {
                    return;
                }

                notifier.ShowSuccess(_loc["COURSE_REMOVED"]);

                loadedSectionId = null;
                _navigationManager.NavigateTo($"/students/{studentId}/courses");

                await RefreshStudentCourse();
            }
        }

        /// <summary>
        /// Sets the hold override on Model, then follows the same status split as the requisite
        /// overrides.
        /// </summary>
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

        /// <summary>
        /// Sends the whole Model. Success goes back to the course list and failure shows the
        /// response body; the record is reloaded in both cases.
        /// </summary>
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

        /// <summary>
        /// Opens the grade form for the registered term and loads the resolved scale, so that
        /// numeric grades can be mapped to letters. The scale's name, or a not-defined label, is
        /// written into Model.SelectedGradeScale.
        /// </summary>
        private async Task HandlePostCourseGradeClick()
        {
            gradingTermId = Model.RegisteredTermId.GetValueOrDefault();
            showRegistrationForm = false;
            showPostGradeForm = true;
            isPosting = false;
            postingOtherGrade = false;
            showDropCourseForm = false;
            postGradeLabel = _loc["POST_GRADE"];

            var gradeScaleId = await DefineGradeScale();

            gradeScale = await _gradeScaleService.GetAsync(gradeScaleId);
            Model.SelectedGradeScale = gradeScale != null ? gradeScale.Name : _loc["NO_GRADE_SCALE_DEFINED"];
        }

        /// <summary>
        /// Precedence is the record's scale, then the course's, then the student's. For example, no
        /// record scale and a course scale of 4 gives 4.
        /// </summary>
        async Task<int> DefineGradeScale()
        {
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

        /// <summary>
        /// Opens the drop form and preselects Withdrawn once today is past the first deadline the
        /// term defines: add/drop end, then registration end, then start date. Only dates are
        /// compared and the test is strict, so with a deadline on the 10th, the 10th gives Dropped
        /// and the 11th gives Withdrawn. With none set, the option stays 0.
        /// </summary>
        private async Task HandleDropCourseClick()
        {
            selectedTerm = await _termService.GetAsync(Model.RegisteredTermId.GetValueOrDefault());

            showPostGradeForm = true;
            showDropCourseForm = true;
            _selectedDropOption = 0;
            Model.Comment = "";
            postGradeLabel = _loc["DROP_COURSE"];

            var currentTime = DateTime.Now.Date;

            if (selectedTerm.AddDropEndDate.HasValue)
            {
                _selectedDropOption = currentTime > selectedTerm.AddDropEndDate.Value.Date ? withdrawId : dropId;
            }
            else if (selectedTerm.RegistrationEndDate.HasValue)
            {
                _selectedDropOption = currentTime > selectedTerm.RegistrationEndDate.Value.Date ? withdrawId : dropId;
            }
            else if (selectedTerm.StartDate.HasValue)
            {
                _selectedDropOption = currentTime > selectedTerm.StartDate.Value.Date ? withdrawId : dropId;
            }
        }

        /// <summary>
        /// Loads the student's own scale, not the course's or the section's, for grades posted to
        /// the picked term.
        /// </summary>
        private async Task HandleGradingTermChange(int id)
        {
            gradeScale = await _gradeScaleService.GetAsync(student.GradeScaleId);

            gradingTermId = id;
        }

        /// <summary>
        /// Among letters whose inclusive LowScore..HighScore range holds the grade, the one with
        /// the most GradePoints wins. If A is 90–100 and B is 80–90, a 90 gives A. With no match,
        /// LetterGrade and CanRetake keep their old values.
        /// </summary>
        private void HandleNumericFinalGradeChanged(decimal? numericGrade)
        {
            Model.NumericGrade = numericGrade;

            if (gradeScale != null && numericGrade is not null)
            {
                var letterGrade = gradeScale.LetterGrades
                    .OrderByDescending(o => o.GradePoints)
                    .FirstOrDefault(w => w.LowScore <= numericGrade.Value && w.HighScore >= numericGrade.Value);

                if (letterGrade is not null)
                {
                    Model.LetterGrade = letterGrade.Code;
                    // A letter that does not count toward earned credit makes the course
                    // retakable.
                    Model.CanRetake = !letterGrade.IncludeEarned;
                }
            }
        }

        /// <summary>
        /// Stores the number only, with no letter lookup.
        /// </summary>
        private void HandleNumericGradeChanged(decimal? numericGrade)
        {
            Model.NumericGrade = numericGrade;
        }

        /// <summary>
        /// Closes every form but leaves any values already typed into Model.
        /// </summary>
        private void HandleCancelPostClick()
        {
            showRegistrationForm = false;
            showPostGradeForm = false;
            postingOtherGrade = false;
            showDropCourseForm = false;
        }


        /// <summary>
        /// Rows for the section grid and the grid's selection. Only the first selected row is ever
        /// used.
        /// </summary>
        private List<TermCourseSectionModel> termCourseSections { get; set; } = new List<TermCourseSectionModel>();
        private IEnumerable<TermCourseSectionModel> selectedTermCourseSections { get; set; } = new List<TermCourseSectionModel>();

        /// <summary>
        /// Shared by SetAvailableGradeScales, HandlePostCourseGradeClick and
        /// HandleGradingTermChange. Letter lookups use whichever of them ran last.
        /// </summary>
        private GradeScaleEditModel gradeScale { get; set; } = new GradeScaleEditModel();
        private List<LetterGradeEditModel> dropGradeLetters { get; set; } = new List<LetterGradeEditModel>();
        private SelectOptionModel[] _dropOptions { get; set; } = [];
        // Rendered while the course loads; the course form reads Status, so it starts blank, not null.
        private StudentCourseModel Model { get; set; } = new StudentCourseModel { Status = string.Empty };
        private List<TermCourseSectionGradeScaleModel> availableGradeScales { get; set; } = new List<TermCourseSectionGradeScaleModel>();
        /// <summary>
        /// Empty until RefreshStudentCourse loads it. Handlers that read CampusId or GradeScaleId
        /// rely on that load.
        /// </summary>
        private StudentDetailModel student { get; set; } = new StudentDetailModel();
        private TermEditModel selectedTerm { get; set; } = new TermEditModel();
        private CourseEditModel _course { get; set; } = new CourseEditModel();

        #region Form Actions
        /// <summary>
        /// Must be non-blank before a grade can be removed, and it is sent as Model.Comment.
        /// </summary>
        private string removeGradeReason { get; set; } = string.Empty;

        private PrerequisiteModel prerequisiteData { get; set; } = new PrerequisiteModel();
        private List<RuleResult> prereqRuleResults { get; set; } = new();

        /// <summary>
        /// Checks run in order. A grade for another term needs a picked term that differs from the
        /// registered one. The drop form needs an option and a status date. Otherwise the status
        /// becomes "CG". isPosting is cleared on success and on failure.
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
                    // The date becomes midnight with a zero UTC offset, so the 5th becomes the 5th
                    // at 00:00 +00:00.
                    Model.StatusDate = new DateTimeOffset(Model.StatusDateOnly!.Value, new TimeOnly(0, 0), TimeSpan.Zero);
                    Model.Status = _dropOptions.First(w => w.Id == _selectedDropOption).Code;
                }
                else
                {
                    Model.Status = "CG";
                }

                isPosting = true;
                // A grade for another term is sent without the section registration id, so it is
                // not tied to this registration.
                var response = await _studentService.PostStudentGrade(studentId, !postingOtherGrade ? Model.StudentTermCourseSectionId : null, Model.CourseId, gradingTermId, "", Model.NumericGrade, Model.LetterGrade, Model.Comment, Model.Status, Model.StatusDateOnly, Model.CanRetake);

                if (response.IsSuccessStatusCode)
                {
                    notifier.ShowSuccess(_loc["GRADE_POSTED"]!);
                    _navigationManager.NavigateTo($"/students/{studentId}/courses", false, false);
                    isPosting = false;
                    return;
                }

                var errorResponse = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["GRADE_POSTING_FAILED"]!, errorResponse);
                isPosting = false;
            }
        }

        /// <summary>
        /// Clears the removal state and reason each time, then opens the removal window.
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
        /// Uses gradingTermId, which is the registered term only if the grade form was opened
        /// first. The removal window closes and isDeleting clears whatever the outcome.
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
                Model.Comment = removeGradeReason;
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

            isDeleting = false;
            isRemovingCourseGrade = false;
        }
        /// <summary>
        /// An unknown code is stored as entered and leaves CanRetake unchanged. A code found in the
        /// scale sets CanRetake from the letter's IncludeEarned flag.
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
        /// Copies the same sections, in the same order, into a new list, so only the reference held
        /// by the grid changes.
        /// </summary>
        private void HandleIsAuditValueChange()
        {
            termCourseSections = termCourseSections!.ToArray().ToList();
        }
        /// <summary>
        /// Response shape for adding a corequisite course. Only IsOk and Data.Id are read.
        /// </summary>
        private class AddStudentCourseResponseModel
        {
            public bool IsOk { get; set; }
            public StudentCourseModel? Data { get; set; }
        }
        /// <summary>
        /// Response shape read after a grade removal succeeds.
        /// </summary>
        private class PostStudentFinalGradeResponse
        {
            public int StudentTermCourseSectionId { get; set; }
            public bool IsSuccess { get; set; }
            public string? Message { get; set; }
        }
        #endregion
    }
}
