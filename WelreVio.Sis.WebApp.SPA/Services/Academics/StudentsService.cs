/*
 * Wraps the academics web API's student routes for the client app, turning each call into an HTTP
 * request on a single HttpClient taken from the factory under the name "AcademicsAPI". Each method
 * builds a relative route, mostly from the Students prefix plus a student id. Read methods
 * deserialize JSON, and a few of them reshape the result: they flag required courses, sort by
 * course and section, or filter holds by release date. Write methods hand back the raw
 * HttpResponseMessage, so the caller must check its status. The only state is the shared client,
 * and no call order is required.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Net;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics
{
    public class StudentsService : IStudentsService
    {
        /// <summary>
        /// Prefix for most routes in this class; a few routes spell out "Students/" directly, so
        /// changing this constant does not move those routes.
        /// </summary>
        private const string StudentsControllerName = "Students";

        /// <summary>
        /// Created once in the constructor and reused by every method, so all requests share the
        /// named client's configuration.
        /// </summary>
        private readonly HttpClient _httpClient;

        public StudentsService(IHttpClientFactory httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("AcademicsAPI");
        }

        #region Courses
        public async Task<List<StudentCourseModel>> GetCourseListAsync(int studentId, bool includeChangeLogs = false)
        {
            // Passes includeChangeLogs through as a query value rendered as True or False;
            // GetFromJsonAsync throws on a non-success status instead of returning null.
            var response = await _httpClient.GetFromJsonAsync<StudentCourseModel[]>($"{StudentsControllerName}/{studentId}/courses?includeChangeLogs={includeChangeLogs}");

            foreach (var course in response)
            {
                // IsRequired is computed on the client and not read from the payload: a course
                // counts as required only when its origin type is Program, and any other origin
                // sets it to false.
                course.IsRequired = (course.StudentCourseOriginTypeId == (int)DataMapping.StudentCourseOriginType.Program);
            }

            // Sorts by course code and then by section code, so two sections of the same course
            // stay next to each other in section order.
            return response.OrderBy(o => o.CourseCode).ThenBy(o => o.SectionCode).ToList();
        }

        public async Task<List<StudentCourseModel>> GetStudentCourseSectionsAsync(int studentId)
        {
            // Unlike the course list, this result is neither sorted nor given IsRequired flags;
            // ToList only returns a new list with the same items in server order.
            var all = await _httpClient.GetFromJsonAsync<List<StudentCourseModel>>($"{StudentsControllerName}/{studentId}/coursesections");

            return all.ToList();
        }

        public async Task<List<StudentCourseModel>> GetCourseRegistrationsListAsync(int studentId)
        {
            // Requests only active registrations through statusActive=true, then applies the same
            // required flag and code/section ordering as GetCourseListAsync.
            var response = await _httpClient.GetFromJsonAsync<StudentCourseModel[]>($"{StudentsControllerName}/{studentId}/registrations?statusActive=true");

            foreach (var course in response)
            {
                course.IsRequired = (course.StudentCourseOriginTypeId == (int)DataMapping.StudentCourseOriginType.Program);
            }

            return response.OrderBy(o => o.CourseCode).ThenBy(o => o.SectionCode).ToList();
        }

        public async Task<StudentCourseModel> GetCourseAsync(int studentId, int id, int? sectionId)
        {
            // A null sectionId becomes 0 in the route, so a course with no section is requested as
            // instance 0.
            var response = await _httpClient.GetAsync($"{StudentsControllerName}/{studentId}/Courses/{id}/Instance/{sectionId.GetValueOrDefault()}");

            // A 204 response has an empty body, and reading JSON from it would throw, so both
            // failure statuses and NoContent return null.
            if (response.IsSuccessStatusCode && response.StatusCode != System.Net.HttpStatusCode.NoContent)
            {
                return await response.Content.ReadFromJsonAsync<StudentCourseModel>();
            }

            return null;
        }

        public async Task<StudentCourseModel> GetCourseForRegistrationAsync(int studentId, int id, int? sectionId)
        {
            // Uses the same route as GetCourseAsync with statusActive=true added, but it has no
            // status check: a non-success status throws from GetFromJsonAsync instead of returning
            // null.
            return await _httpClient.GetFromJsonAsync<StudentCourseModel>($"{StudentsControllerName}/{studentId}/Courses/{id}/Instance/{sectionId.GetValueOrDefault()}?statusActive=true");
        }
        #endregion

        #region Attendance
        public async Task<List<StudentAttendanceModel>> GetAttendanceListAsync(int studentId)
        {
            var response = await _httpClient.GetFromJsonAsync<StudentAttendanceModel[]>($"{StudentsControllerName}/{studentId}/Attendance");

            return response.ToList();
        }

        public async Task<HttpResponseMessage> PostStudentAttendanceListAsync(int studentId, StudentAttendanceModel studentAttendance)
        {
            // Posts one attendance model even though the method name says list; the caller gets
            // the raw response.
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/Attendance", studentAttendance);
        }
        #endregion

        #region Designations
        public async Task<List<StudentDesignationModel>> GetStudentDesignationsAsync(int studentId)
        {
            var response = await _httpClient.GetFromJsonAsync<StudentDesignationModel[]>($"{StudentsControllerName}/{studentId}/Designations");

            return response.ToList();
        }

        public async Task<List<StudentGroupListModel>> GetGroupListAsync(int studentId)
        {
            return await _httpClient.GetFromJsonAsync<List<StudentGroupListModel>>($"{StudentsControllerName}/{studentId}/Groups");
        }

        /// <summary>
        /// Holds are fetched fresh on every call, so each check costs one request.
        /// </summary>
        public async Task<bool> IsProcessOnHold(int studentId, string processName)
        {
            var list = await GetHoldListAsync(studentId);
            // A hold blocks the process only while it has no release date and its HoldProcesses
            // value is present and contains processName; the null check keeps Contains from being
            // called on null.
            return list.Any(w => !w.DateReleased.HasValue && w.HoldProcesses != null && w.HoldProcesses.Contains(processName));
        }
        #endregion

        #region Holds
        public async Task<List<StudentHoldListModel>> GetHoldListAsync(int studentId)
        {
            // Passes 0, and in the filter below 0 means no cutoff, so this overload returns
            // released holds as well as open ones.
            return await GetHoldListAsync(studentId, 0);
        }

        public async Task<List<StudentHoldListModel>> GetHoldListAsync(int studentId, int includeReleasedDays)
        {
            var response = await _httpClient.GetFromJsonAsync<StudentHoldListModel[]>($"{StudentsControllerName}/{studentId}/Holds");
            // Open holds always pass. Released holds pass when includeReleasedDays is 0, or when
            // they were released on or after now minus that many days. With 30, a hold released 10
            // days ago is kept and one released 45 days ago is dropped. The result is then sorted
            // newest placement first.
            return response.Where(w => (!w.DateReleased.HasValue || includeReleasedDays == 0 || w.DateReleased.Value >= DateTime.Now.AddDays(includeReleasedDays * -1))).OrderByDescending(o => o.DatePlacedOnHold).ToList();
        }
        #endregion

        #region Status
        public async Task<List<StudentStatusListModel>> GetStatusChangeListAsync(int studentId)
        {
            return await _httpClient.GetFromJsonAsync<List<StudentStatusListModel>>($"{StudentsControllerName}/{studentId}/Statuses");
        }

        public async Task<List<StatusModel>> GetValidStatusTransitionsListAsync(int studentId)
        {
            return await _httpClient.GetFromJsonAsync<List<StatusModel>>($"{StudentsControllerName}/{studentId}/ValidStatusTransitions");
        }

        /// <summary>
        /// Adding a hold (POST) and releasing one (PUT) use the same Holds route; only the HTTP
        /// verb tells them apart.
        /// </summary>
        public async Task<HttpResponseMessage> AddHold(int studentId, StudentHoldAddNewModel holdModel)
        {
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/Holds", holdModel);
        }

        public async Task<HttpResponseMessage> ReleaseHold(int studentId, StudentHoldReleaseModel releaseModel)
        {
            return await _httpClient.PutAsJsonAsync($"{StudentsControllerName}/{studentId}/Holds", releaseModel);
        }

        public async Task<HttpResponseMessage> SaveDesignation(int studentId, StudentDesignationModel model)
        {
            // An Id above zero marks an existing designation and is sent as a PUT update; 0 or a
            // negative Id is sent as a POST create.
            return model.Id > 0
                ? await _httpClient.PutAsJsonAsync($"{StudentsControllerName}/{studentId}/Designations", model)
                : await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/Designations", model);
        }

        public async Task<HttpResponseMessage> DeleteDesignation(int studentId, StudentDesignationModel model)
        {
            // Only model.Id is used; the rest of the model is not sent with the delete.
            return await _httpClient.DeleteAsync($"{StudentsControllerName}/{studentId}/Designations/{model.Id}");
        }

        public async Task<HttpResponseMessage> PostStatusChange(int studentId, StudentStatusChangeModel statusChangeModel)
        {
            // A status change is posted, and undoing one is a PUT on the same Statuses route with
            // a different body model.
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/Statuses", statusChangeModel);
        }

        public async Task<HttpResponseMessage> UndoStatusChange(int studentId, StudentUndoStatusModel undoModel)
        {
            return await _httpClient.PutAsJsonAsync($"{StudentsControllerName}/{studentId}/Statuses", undoModel);
        }
        #endregion

        #region Terms
        public async Task<List<StudentTermModel>> GetTermListAsync(int studentId)
        {
            var response = await _httpClient.GetFromJsonAsync<StudentTermModel[]>($"{StudentsControllerName}/{studentId}/terms");

            return response.ToList();
        }

        public async Task<List<PersonalTimeModel>> GetPersonalTimesAsync(int studentId)
        {
            var response = await _httpClient.GetFromJsonAsync<PersonalTimeModel[]>($"{StudentsControllerName}/{studentId}/PersonalTimes");
          
            // Task.FromResult wraps a value that is already computed, so awaiting it simply yields
            // the list with no extra work.
            return await Task.FromResult(response.ToList());
        }

        public async Task<HttpResponseMessage> AddCourse(int studentId, int courseId, bool associated = false)
        {
            // The anonymous object's property names become the JSON field names, so renaming them
            // changes what the server receives; associated defaults to false.
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/Courses", new { StudentId = studentId, CourseId = courseId, Associated = associated });
        }

        public async Task<HttpResponseMessage> AddPersonalTime(int studentId, PersonalTimeModel personalTime)
        {
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/PersonalTimes", personalTime);
        }

        public async Task<HttpResponseMessage> DeletePersonalTime(int studentId, int id)
        {
            return await _httpClient.DeleteAsync($"{StudentsControllerName}/{studentId}/PersonalTimes/{id}");
        }
        #endregion

        public async Task<StudentDetailModel> GetDetailsAsync(int studentId)
        {
            return await _httpClient.GetFromJsonAsync<StudentDetailModel>($"{StudentsControllerName}/{studentId}/Details");
        }

        public async Task<StudentDetailModel> GetAsync(int studentId)
        {
            return await _httpClient.GetFromJsonAsync<StudentDetailModel>($"{StudentsControllerName}/{studentId}");
        }

        public async Task<HttpResponseMessage> LinkPortalAccount(int studentId)
        {
            // The body repeats the student id that is already in the route.
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/LinkPortalAccount", new { StudentId = studentId });
        }

        public async Task<List<StudentDetailModel>> GetListAsync(List<int> studentIds)
        {
            // Joins the ids with commas into one path segment; for example, [3, 7, 12] gives
            // "Students/3,7,12/List", which fetches them all in one request.
            var ids = string.Join(",", studentIds);

            return await _httpClient.GetFromJsonAsync<List<StudentDetailModel>>("Students/" + ids + "/List");
        }

        #region Activities
        public async Task<List<StudentActivityModel>> GetStudentActivitiesAsync(int studentId)
        {
            var response = await _httpClient.GetFromJsonAsync<StudentActivityModel[]>($"{StudentsControllerName}/{studentId}/Activities");

            return response.ToList();
        }

        public async Task<List<StudentRoomAssignmentModel>> GetStudentForRoomAssignmentAsync()
        {
            return await _httpClient.GetFromJsonAsync<List<StudentRoomAssignmentModel>>("Students/StatusReport/Detail");
        }

        public async Task<List<StudentStatusReportDetailModel>> GetStudentStatusReportDetailAsync()
        {
            return await _httpClient.GetFromJsonAsync<List<StudentStatusReportDetailModel>>("Students/StatusReport/Detail");
        }

        public async Task<List<StudentStatusReportSummaryModel>> GetStudentStatusReportSummaryAsync()
        {
            return await _httpClient.GetFromJsonAsync<List<StudentStatusReportSummaryModel>>("Students/StatusReport/Summary");
        }

        public async Task<HttpResponseMessage> AddStudentActivityAsync(int studentId, StudentActivityEditModel model)
        {
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/Activities", model);
        }

        public async Task<HttpResponseMessage> UpdateStudentActivityAsync(int studentId, StudentActivityMessageModel model)
        {
            return await _httpClient.PutAsJsonAsync($"{StudentsControllerName}/{studentId}/Activities", model);
        }

        public async Task<HttpResponseMessage> DeleteStudentActivityAsync(int studentId, int activityId, StudentActivityEditModel model)
        {
            // Only activityId reaches the request; the model argument is not sent.
            return await _httpClient.DeleteAsync($"{StudentsControllerName}/{studentId}/Activities/{activityId}");
        }
        #endregion

        public async Task<HttpResponseMessage> UpdateAsync(StudentDetailModel model)
        {
            // The route is the Students prefix followed by the model id, relative to the client's
            // base address.
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{model.Id}", model);
        }

        public async Task<HttpResponseMessage> AddNewEnrollmentAsync(NewStudentEnrollmentModel model)
        {
            // Posting to the bare Students route, with no id, creates a new enrollment.
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}", model);
        }

        public async Task<HttpResponseMessage> TransferProgramAsync(StudentProgramTransferModel model)
        {
            // The student id for the route comes from the model, so it must be set before this is
            // called; ChangeProgramAsync below works the same way.
            return await _httpClient.PutAsJsonAsync($"{StudentsControllerName}/{model.StudentId}/ProgramTransfer", model);
        }

        public async Task<HttpResponseMessage> ChangeProgramAsync(StudentProgramChangeModel model)
        {
            return await _httpClient.PutAsJsonAsync($"{StudentsControllerName}/{model.StudentId}/ProgramChange", model);
        }

        public async Task<List<AdvisorListModel>> GetStudentAdvisorsAsync(int studentId)
        {
            return await _httpClient.GetFromJsonAsync<List<AdvisorListModel>>($"{StudentsControllerName}/{studentId}/Advisors");
        }

        public async Task<HttpResponseMessage> SaveAdvisorAsync(int studentId, int advisorId, AdvisorEditModel advisorModel)
        {
            // The advisor id goes in the route, and the edit model goes in the body.
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/Advisors/{advisorId}", advisorModel);
        }

        public async Task<HttpResponseMessage> DeleteAdvisorAsync(int studentId, int advisorId)
        {
            return await _httpClient.DeleteAsync($"{StudentsControllerName}/{studentId}/Advisors/{advisorId}");
        }

        public async Task<List<StudentQueryResponseModel>> GetTopAsync(int amount)
        {
            // amount is placed in the path as the maximum number of students to return.
            return await _httpClient.GetFromJsonAsync<List<StudentQueryResponseModel>>($"{StudentsControllerName}/Top/{amount}");
        }

        /// <summary>
        /// The students whose name or number holds searchText, at most amount of them (the same
        /// Top route, narrowed by the text).
        /// </summary>
        public async Task<List<StudentQueryResponseModel>> SearchAsync(string searchText, int amount)
        {
            // A null searchText is sent as empty. EscapeDataString encodes characters such as &
            // and spaces, so "A & B" arrives as one value and not as a broken query string.
            var response = await _httpClient.GetFromJsonAsync<List<StudentQueryResponseModel>>($"{StudentsControllerName}/Top/{amount}?searchText={Uri.EscapeDataString(searchText ?? string.Empty)}");

            // A JSON null body becomes an empty list, so callers can enumerate the result without
            // a null check.
            return response ?? new List<StudentQueryResponseModel>();
        }

        public async Task<HttpResponseMessage> PostStudentGrade(int studentId, int? studentTermCourseSectionId, int courseId, int termId, string sectionCode, decimal? numericGrade, string letterGrade, string comment, string status, DateOnly? statusDate = null, bool canRetake = false)
        {
            // Builds the grade body from the separate arguments. studentTermCourseSectionId, the
            // grades and statusDate may be null and are serialized as JSON nulls; canRetake
            // defaults to false.
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/FinalGrade", new { StudentId = studentId, StudentTermCourseSectionId = studentTermCourseSectionId, TermId = termId, CourseId = courseId, SectionCode = sectionCode, NumericGrade = numericGrade, LetterGrade = letterGrade, Comment = comment, Status = status, StatusDate = statusDate, CanRetake = canRetake });
        }

        public async Task<HttpResponseMessage> RemoveStudentGrade(int studentId, int studentTermCourseSectionId, int courseId, int termId, string sectionCode, string comment)
        {
            // Removal is a POST to a Delete sub-route and not an HTTP DELETE, which lets it carry
            // the comment and the identifying fields in a body.
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/FinalGrade/Delete", new { StudentId = studentId, StudentTermCourseSectionId = studentTermCourseSectionId, TermId = termId, CourseId = courseId, SectionCode = sectionCode, Comment = comment });
        }

        public async Task<List<StudentTermUsageModel>> GetTermUsageListAsync(int studentId)
        {
            var response = await _httpClient.GetFromJsonAsync<StudentTermUsageModel[]>($"{StudentsControllerName}/{studentId}/TermUsage");

            return response.ToList();
        }

        public async Task<List<StudentProgramEnrollmentModel>> GetStudentEnrollments(int studentId)
        {
            return (await _httpClient.GetFromJsonAsync<StudentProgramEnrollmentModel[]>($"{StudentsControllerName}/{studentId}/Enrollments")).ToList();
        }

        public async Task<HttpResponseMessage> GetCoursePrerequisites(int studentId, int courseId)
        {
           // Returns the raw response unread, so the caller decides how to handle its status and
           // parse its content.
           return await _httpClient.GetAsync($"{StudentsControllerName}/{studentId}/Courses/{courseId}/Prerequisites");
        }

        #region StudentOrganizations
        public async Task<List<StudentStudentOrganizationModel>> GetStudentOrganizationsAsync(int studentId)
        {
            return (await _httpClient.GetFromJsonAsync<StudentStudentOrganizationModel[]>($"{StudentsControllerName}/{studentId}/StudentOrganizations")).ToList();
        }

        public async Task<StudentStudentOrganizationModel> GetStudentOrganizationAsync(int studentId, int studentStudentOrganizationId)
        {
            // Any exception, whether a not-found status, a network failure or bad JSON, is turned
            // into null, so callers cannot tell a missing organization from a failed request.
            try
            {
                return await _httpClient.GetFromJsonAsync<StudentStudentOrganizationModel>($"{StudentsControllerName}/{studentId}/StudentOrganizations/{studentStudentOrganizationId}");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<HttpResponseMessage> SaveStudentOrganization(int studentId, StudentStudentOrganizationModel model)
        {
            // Uses the same rule as SaveDesignation: a positive Id is sent as a PUT update,
            // otherwise as a POST create.
            return model.Id > 0
                ? await _httpClient.PutAsJsonAsync($"{StudentsControllerName}/{studentId}/StudentOrganizations", model)
                : await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/StudentOrganizations", model);
        }

        public async Task<HttpResponseMessage> DeleteStudentOrganization(int studentId, StudentStudentOrganizationModel model)
        {
            return await _httpClient.DeleteAsync($"{StudentsControllerName}/{studentId}/StudentOrganizations/{model.Id}");
        }
        #endregion

        #region Merge
        public async Task<List<StudentMatchModel>> GetPossibleDupMatchesAsync(int studentId)
        {
            // Returns candidate duplicate records for the student; the chosen merge is sent
            // separately through MergeStudent.
            return  (await _httpClient.GetFromJsonAsync<StudentMatchModel[]>($"{StudentsControllerName}/{studentId}/PossibleDuplicates")).ToList();
        }

        public async Task<HttpResponseMessage> MergeStudent(int studentId, StudentMergeModel model)
        {
            // The student id in the route identifies the record the merge acts on, and the model
            // carries the merge details.
            return await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/MergeDuplicates", model);
        }
        #endregion

        public async Task<HttpResponseMessage> DeleteCourseAsync(int studentId, int courseId)
        {
            // Deletes by course id under the student; no section or term is included, so the
            // server must resolve which enrollment that means.
            return await _httpClient.DeleteAsync($"{StudentsControllerName}/{studentId}/courses/{courseId}");
        }
    }
}
