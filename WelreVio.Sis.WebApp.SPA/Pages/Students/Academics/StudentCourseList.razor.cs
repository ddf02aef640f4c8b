/*
 * Shows one student's course list, keyed by the route parameter id, and lets staff add,
 * unschedule, delete or reassign those courses. On load it fetches the course catalog and, through
 * the "StudentPortalAPI" named client, the profile, whose enrollments for other student ids become
 * the reassignment targets. RefreshStudentCourses is the shared reload step: it rebuilds the
 * student, the sorted course rows, the hour-column flags and the list of catalog courses not yet
 * taken. Each action handler sets isLoading and calls StateHasChanged, calls a service, shows a
 * localized notification, and on success reloads through RefreshStudentCourses. The grid's saved
 * layout is read back from browser local storage when the grid initializes.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Student;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using System;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics
{
    [Layout(typeof(StudentLayout))]
    public partial class StudentCourseList : ComponentBase
    {
        [Parameter]
        public int id { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; } = default!;

        [Inject]
        private ITermCourseSectionsService _termCourseSectionService { get; set; } = default!;
        [Inject]
        private IStudentsService _studentService { get; set; } = default!;
        [Inject]
        private ICoursesService _courseService { get; set; } = default!;
        [Inject]
        private ILocalStorageService localStorage { get; set; } = default!;
        [Inject]
        private IJSRuntime jsRuntime { get; set; } = default!;
        [Inject]
        private NavigationManager _navigationManager { get; set; } = default!;
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; } = default!;
        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = default!;

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

        private List<StudentCourseModel> studentCourses { get; set; } = new List<StudentCourseModel>();

        private StudentDetailModel student { get; set; } = new StudentDetailModel();

        /// <summary>
        /// Interpolates to "gridstate-courselist-StudentCourseModel", so every instance of this
        /// page shares one stored grid layout whatever student is shown.
        /// </summary>
        private string gridStateKey { get; set; } = $"gridstate-courselist-{nameof(StudentCourseModel)}";

        [CascadingParameter]
        private bool isReadonly { get; set; }

        private List<CourseListModel> _courseList = new();

        private List<CourseListModel> _courseListFiltered = new();

        private bool creditHoursVisible { get; set; }

        private bool clockHoursVisible { get; set; }

        /// <summary>
        /// Catalog course picked for adding; null or 0 both mean nothing is selected, and
        /// AddSelectedCourseHandler treats either as a no-op.
        /// </summary>
        public int? AddCourseId { get; set; }

        private StudentProfileModel _profile { get; set; } = new();

        private List<StudentEnrollmentModel> _profileEnrollments { get; set; } = new();

        /// <summary>
        /// Target for reassignment, passed to the services in the student-id position, so it
        /// identifies the other student record that receives the course; 0 means none chosen.
        /// </summary>
        private int NewStudentEnrollmentForCourseSelectedId { get; set; }

        /// <summary>
        /// Row captured by OnReassignCourseButtonClick and read later by HandleReassignCourseAsync
        /// when the popup is confirmed.
        /// </summary>
        private StudentCourseModel _studentCourseSelected { get; set; } = default!;

        private TelerikPopup PopupReassignCourseRef { get; set; } = default!;

        private bool isLoading { get; set; } = false;

        protected override async Task OnInitializedAsync()
        {
            _courseList = await _courseService.GetListAsync();
            // The client is created per call and disposed in the finally block even if the profile
            // request or the refresh throws.
            var client = _httpClientFactory.CreateClient("StudentPortalAPI");
            try
            {
                _profile = await client.GetFromJsonAsync<StudentProfileModel>("Profile");
                // Only enrollments with a different StudentId are kept, so the student being
                // viewed can never be chosen as its own reassignment target.
                _profileEnrollments = _profile.StudentEnrollments.Where(x => x.StudentId != id).ToList();
                await RefreshStudentCourses();
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }
            }

        }
        protected override async Task OnParametersSetAsync()
        {
            // Runs after initialization and on every parameter change; setting student.Id before
            // the awaits means a repeated call for the same id skips the reload. After
            // RefreshStudentCourses replaces student with the fetched model, a matching Id also
            // skips a second load on first render.
            if (this.student.Id != id)
            {
                this.student.Id = id;
                using (var client = _httpClientFactory.CreateClient("StudentPortalAPI"))
                {
                    _profile = await client.GetFromJsonAsync<StudentProfileModel>("Profile");
                    _profileEnrollments = _profile.StudentEnrollments.Where(x => x.StudentId != id).ToList();
                    // Clears the reassignment choice, since its options came from the previous
                    // student's profile.
                    NewStudentEnrollmentForCourseSelectedId = 0;
                    await RefreshStudentCourses();
                }
            }
        }


        private async Task RefreshStudentCourses()
        {
            student = await _studentService.GetAsync(id);
            var studentCoursesQuery = await _studentService.GetCourseListAsync(id, true);
            studentCourses = studentCoursesQuery.OrderBy(o => o.CourseCode).ToList();
            // One row marked "H" is enough to switch the whole grid to clock hours: rows marked
            // "C" and "H" give clockHoursVisible true and creditHoursVisible false; no "H" row
            // shows credit hours only.
            clockHoursVisible = studentCourses.Any(w => w.ClockOrCredit == "H");
            creditHoursVisible = !clockHoursVisible;
            // Catalog ids {1, 2, 3} with the student holding course 2 leave {1, 3}, ordered by
            // Code; this keeps courses already taken out of the add picker.
            _courseListFiltered = _courseList.Where(w => !studentCourses.Select(s => s.CourseId).Contains(w.Id)).OrderBy(o => o.Code).ToList();

            return;
        }

        private void HandleItemClick(StudentCourseModel item)
        {

            // The route carries both the course row Id and its StudentTermCourseSectionId, so the
            // detail page can tell apart rows for the same course in different sections.
            _navigationManager.NavigateTo($"/students/{id}/courses/{item.Id}/{item.StudentTermCourseSectionId}");

            return;
        }

        private async Task HandleRefreshClick()
        {
            await RefreshStudentCourses();
        }

        private async Task HandleGridStateInit(GridStateEventArgs<StudentCourseModel> args)
        {
            try
            {
                // An InvalidOperationException thrown here is swallowed, leaving the grid on its
                // default layout; a null result does the same.
                GridState<StudentCourseModel> gridstate = await localStorage.GetItemAsync<GridState<StudentCourseModel>>(gridStateKey);
                if (gridstate != null)
                {
                    args.GridState = gridstate;
                }
            }
            catch (InvalidOperationException)
            {

            }
        }

        private async Task AddSelectedCourseHandler()
        {
            isLoading = true;
            StateHasChanged();
            // Return happens after isLoading is set, so the loading state stays set on this path.
            if (!AddCourseId.HasValue || AddCourseId.Value == 0) return;

            var response = await _studentService.AddCourse(id, AddCourseId.Value, false);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["COURSE_ADDED"]);
                // Clearing the selection before the refresh matches the refreshed picker, which no
                // longer lists the added course.
                AddCourseId = null;
                await RefreshStudentCourses();
            }
            else
            {
                var message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FAILED_TO_ADD_COURSE"], message);
            }
            isLoading = false;
            StateHasChanged();
        }


        private async Task UnregisterTermCourseSectionFromScheduleHandler(StudentCourseModel model)
        {
            isLoading = true;
            StateHasChanged();
            if (model == null) return;

            // Requires a scheduled section, because .Value on a null TermCourseSectionId throws
            // InvalidOperationException.
            var response = await _termCourseSectionService.UnregisterStudentSelectedCourse(model.TermCourseSectionId.Value, id);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["COURSE_USCHEDULED"]);
                await RefreshStudentCourses();
            }
            else
            {
                var message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FAILED_TO_UNSCHEDULE_COURSE"], message);
            }
            isLoading = false;
            StateHasChanged();
        }

        private async Task DeleteCourseFromStudentHandler(StudentCourseModel model)
        {
            isLoading = true;
            StateHasChanged();
            if (model == null) return;

            // Only rows without a section (null or 0) are deleted here; a scheduled row leaves the
            // method without a call, and it is removed through the unschedule handler instead.
            if (model.TermCourseSectionId != null && model.TermCourseSectionId != 0)
            {
                return;
            }

            var response = await _studentService.DeleteCourseAsync(id, model.CourseId);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["COURSE_DELETED"]);
                await RefreshStudentCourses();
            }
            else
            {
                var message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FAILED_TO_DELETE_COURSE"], message);
            }
            isLoading = false;
            StateHasChanged();
        }

        private void OnReassignCourseButtonClick(StudentCourseModel model)
        {
            _studentCourseSelected = model;
            PopupReassignCourseRef?.Show();
        }
        private async Task HandleReassignCourseAsync()
        {
            PopupReassignCourseRef?.Hide();
            isLoading = true;
            StateHasChanged();
            if (_studentCourseSelected == null) return;

            // A row with a section or a non-empty Status is treated as a scheduled registration;
            // otherwise it is a plain course assignment moved with AddCourse and
            // DeleteCourseAsync.
            if (_studentCourseSelected.TermCourseSectionId.HasValue || !string.IsNullOrEmpty(_studentCourseSelected.Status))
            {
                // A row that has a Status but no section cannot be registered elsewhere, so the
                // move is refused before any request is sent.
                if (!_studentCourseSelected.TermCourseSectionId.HasValue)
                {
                    notifier.ShowError(_loc["FAILED_TO_REASSIGN_COURSE"]);
                    isLoading = false;
                    StateHasChanged();
                    return;
                }
                // The target is registered first and the current student unregistered second, so a
                // failure at either step never leaves the course with neither student. The three
                // false flags and the empty string are passed as fixed values, and the row's
                // GradeScaleId is carried over.
                var response = await _termCourseSectionService.RegisterStudent(_studentCourseSelected.TermCourseSectionId.Value, NewStudentEnrollmentForCourseSelectedId, false, "", false, false, _studentCourseSelected.GradeScaleId);
                if (response.IsSuccessStatusCode)
                {
                    var removeFromCurrentEnrollment = await _termCourseSectionService.UnregisterStudentSelectedCourse(_studentCourseSelected.TermCourseSectionId.Value, id);
                    if (removeFromCurrentEnrollment.IsSuccessStatusCode)
                    {
                        notifier.ShowSuccess(_loc["COURSE_REASSIGNED"]);
                        await RefreshStudentCourses();
                    }
                    else
                    {
                        try
                        {
                            var message = await removeFromCurrentEnrollment.Content.ReadAsStringAsync();
                            notifier.ShowError(_loc["FAILED_TO_REASSIGN_COURSE"], message);
                        }
                        catch (Exception exc)
                        {
                            notifier.ShowError(_loc["FAILED_TO_REASSIGN_COURSE"]);
                            Console.WriteLine(exc.Message);
                        }
                        // Rollback: the source kept the course, so the new registration is undone,
                        // leaving it only where it started; the rollback's own result is not
                        // checked.
                        removeFromCurrentEnrollment = await _termCourseSectionService.UnregisterStudentSelectedCourse(_studentCourseSelected.TermCourseSectionId.Value, NewStudentEnrollmentForCourseSelectedId);
                    }
                }
                else
                {
                    try
                    {
                        var message = await response.Content.ReadAsStringAsync();
                        notifier.ShowError(_loc["FAILED_TO_REASSIGN_COURSE"], message);
                    }
                    catch (Exception exc)
                    {
                        notifier.ShowError(_loc["FAILED_TO_REASSIGN_COURSE"]);
                        Console.WriteLine(exc.Message);
                    }
                }


            }
            else
            {
                // Same add-then-remove order as the section path, using the course id instead of a
                // term section.
                var response = await _studentService.AddCourse(NewStudentEnrollmentForCourseSelectedId, _studentCourseSelected.CourseId, false);
                if (response.IsSuccessStatusCode)
                {
                    var removeFromCurrentEnrollment = await _studentService.DeleteCourseAsync(id, _studentCourseSelected.CourseId);
                    if (removeFromCurrentEnrollment.IsSuccessStatusCode)
                    {
                        notifier.ShowSuccess(_loc["COURSE_REASSIGNED"]);
                        await RefreshStudentCourses();
                    }
                    else
                    {
                        try
                        {
                            var message = await removeFromCurrentEnrollment.Content.ReadAsStringAsync();
                            notifier.ShowError(_loc["FAILED_TO_REASSIGN_COURSE"], message);
                        }
                        catch (Exception exc)
                        {
                            notifier.ShowError(_loc["FAILED_TO_REASSIGN_COURSE"]);
                            Console.WriteLine(exc.Message);
                        }
                        // Rollback for the unscheduled path: the copy added to the target is
                        // deleted again so only the original assignment remains.
                        removeFromCurrentEnrollment = await _studentService.DeleteCourseAsync(NewStudentEnrollmentForCourseSelectedId, _studentCourseSelected.CourseId);
                    }
                }
                else
                {
                    try
                    {
                        var message = await response.Content.ReadAsStringAsync();
                        notifier.ShowError(_loc["FAILED_TO_REASSIGN_COURSE"], message);
                    }
                    catch (Exception exc)
                    {
                        notifier.ShowError(_loc["FAILED_TO_REASSIGN_COURSE"]);
                        Console.WriteLine(exc.Message);
                    }
                }
            }
            isLoading = false;
            StateHasChanged();
        }

        private async Task HandleViewStudentProfile(StudentCourseModel data)
        {
            string url = $"/students/{data.StudentId}/courses";
            // Calls the browser's window.open with "_blank", opening the row's own student course
            // page in a new tab and leaving this page in place.
            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }
    }
}
