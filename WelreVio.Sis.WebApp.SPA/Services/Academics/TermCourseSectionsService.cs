/*
 * Typed client for course-section endpoints, built on CrudServiceBase, whose HttpClient sends
 * every request to paths under TermCourseSections. Reads deserialize JSON through
 * GetFromJsonAsync, which throws on a non-success status. Writes post or put JSON bodies built
 * from the arguments. Methods that return HttpResponseMessage hand the status back to the caller;
 * those that return a bare Task drop the response, so only exceptions from the client reach the
 * caller. Several overloads just fill in isAudit = false and forward.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

using RV = WelreVio.Sis.WebApp.Shared.Models.Academics; 
using WelreVio.Sis.WebApp.Shared.Services.Academics; 

namespace WelreVio.Sis.WebApp.SPA.Services.Academics
{
    public class TermCourseSectionsService(IHttpClientFactory httpClientFactory) : CrudServiceBase<TermCourseSectionModel, TermCourseSectionModel>(httpClientFactory), ITermCourseSectionsService
    {
        /// <summary>
        /// Flags travel as 1 or 0: termId 5, campusId 2, includeFullModel true and the default
        /// meetingTimes give
        /// TermCourseSections?termId=5&amp;campusId=2&amp;fullModel=1&amp;meetingTimes=0. A JSON
        /// null body would make the ToList call throw.
        /// </summary>
        public async Task<List<TermCourseSectionModel>> GetByTermAsync(int termId, int campusId, bool includeFullModel, bool includeMeetingTimes = false)
        {
            return (await HttpClient.GetFromJsonAsync<TermCourseSectionModel[]>($"TermCourseSections?termId={termId}&campusId={campusId}&fullModel={(includeFullModel ? "1" : "0")}&meetingTimes={(includeMeetingTimes ? "1" : "0")}"))!.ToList();
        }

        /// <summary>
        /// Same query shape as the term lookup, but filtered by course and without the meetingTimes
        /// flag.
        /// </summary>
        public async Task<List<TermCourseSectionModel>> GetByCourseAsync(int courseId, int campusId, bool includeFullModel)
        {
            return (await HttpClient.GetFromJsonAsync<TermCourseSectionModel[]>($"TermCourseSections?courseId={courseId}&campusId={campusId}&fullModel={(includeFullModel ? "1" : "0")}"))!.ToList();
        }


        /// <summary>
        /// PUT to the section's Register route. The section id goes in both the path and the body,
        /// a null comment is sent as an empty string, and the grade scale id is passed through even
        /// when it is null.
        /// </summary>
        public async Task<HttpResponseMessage> RegisterStudent(int id, int studentId, bool isRetake, string comment, bool overrideRegHold, bool overridePrereqs, int? gradeScaleId)
        {
            return await HttpClient.PutAsJsonAsync($"TermCourseSections/{id}/Students/Register", new StudentRegistrationModel{ StudentId = studentId, TermCourseSectionId = id, IsRetake = isRetake, OverrideRegistrationHold = overrideRegHold, OverrideRequisteChecks = overridePrereqs, Comment = comment ?? "", GradeScaleId=gradeScaleId});
        }

        /// <summary>
        /// Only the student and section ids are set, so every other field of the registration body
        /// keeps its default value.
        /// </summary>
        public async Task<HttpResponseMessage> UnregisterStudentSelectedCourse(int id, int studentId)
        {
            return await HttpClient.PutAsJsonAsync($"TermCourseSections/{id}/Students/Unregister", new StudentRegistrationModel { StudentId = studentId, TermCourseSectionId = id});
        }

        public async Task ChangeStudentSection(int fromSectionId, int toSectionId, int studentId)
        {
            await ChangeStudentSection(fromSectionId, toSectionId, studentId, false);
        }

        /// <summary>
        /// The route is keyed by the source section; the target section appears only in the body.
        /// The response is not returned.
        /// </summary>
        public async Task ChangeStudentSection(int fromSectionId, int toSectionId, int studentId, bool isAudit)
        {
            await HttpClient.PutAsJsonAsync($"TermCourseSections/{fromSectionId}/Students/ChangeSection", new StudentChangeSectionModel { StudentId=studentId, ToTermCourseSectionId = toSectionId, FromTermCourseSectionId = fromSectionId, IsAudit = isAudit });
        }

        /// <summary>
        /// Sends a DELETE with both ids in the path and no body; the response is dropped.
        /// </summary>
        public async Task RemoveStudentSelectedCourse(int id, int studentId)
        {
            await HttpClient.DeleteAsync($"TermCourseSections/{id}/Students/{studentId}");
        }

        public async Task SaveStudentSelectedCourse(int id, int studentId, string comment, bool overrideRegHold, bool overridePrereqs)
        {
            await SaveStudentSelectedCourse(id, studentId, false, comment, overrideRegHold, overridePrereqs);
        }

        /// <summary>
        /// POST to the section's Students route, unlike RegisterStudent's PUT to Students/Register.
        /// A null comment becomes an empty string, and no grade scale id is sent.
        /// </summary>
        public async Task SaveStudentSelectedCourse(int id, int studentId, bool isAudit, string comment, bool overrideRegHold, bool overridePrereqs)
        {
            await HttpClient.PostAsJsonAsync($"TermCourseSections/{id}/Students", new StudentRegistrationModel { StudentId = studentId, TermCourseSectionId = id, IsAudit = isAudit, OverrideRegistrationHold = overrideRegHold, OverrideRequisteChecks = overridePrereqs, Comment = comment ?? ""} );
        }

        public async Task<HttpResponseMessage> UpdateStudentCourseAsync(StudentCourseModel model,int studentId)
        {
            // The caller's model is changed in place: its StudentId is overwritten before sending,
            // and the section id for the route is read from the model itself.
            model.StudentId = studentId;
            return await HttpClient.PutAsJsonAsync($"TermCourseSections/{model.TermCourseSectionId}/Students", model);
        }

        /// <summary>
        /// Overrides the base lookup to ask for the full version; GetSimplifiedVersionByIdAsync
        /// hits the same route with IsSimpleVersion=true.
        /// </summary>
        public override async Task<TermCourseSectionModel> GetAsync(int sectionId) => await HttpClient.GetFromJsonAsync<TermCourseSectionModel>($"TermCourseSections/{sectionId}?IsSimpleVersion=false");
        public async Task<List<TermCourseSectionAssignmentModel>> GetAssignmentsBySectionIdAsync(int sectionId) => await HttpClient.GetFromJsonAsync<List<TermCourseSectionAssignmentModel>>($"TermCourseSections/{sectionId}/Assignments");

        public async Task<List<TermCourseSectionLessonModel>> GetLessonsBySectionIdAsync(int sectionId) => await HttpClient.GetFromJsonAsync<List<TermCourseSectionLessonModel>>($"TermCourseSections/{sectionId}/Lessons");

        /// <summary>
        /// The argument named termId fills the id segment of TermCourseSections, just as sectionId
        /// does in the calls above.
        /// </summary>
        public async Task<List<TermCourseSectionBookModel>> GetBooksAsync(int termId) => (await HttpClient.GetFromJsonAsync<TermCourseSectionBookModel[]>($"TermCourseSections/{termId}/Books"))!.ToList();

        public async Task<List<StudentRosterModel>> GetStudentsAsync(int termId) => (await HttpClient.GetFromJsonAsync<StudentRosterModel[]>($"TermCourseSections/{termId}/Students"))!.ToList();

        public async Task<List<TermCourseSectionStatusChangeModel>> GetStatusChanges(int termCourseSectionId) => (await HttpClient.GetFromJsonAsync<TermCourseSectionStatusChangeModel[]>($"TermCourseSections/{termCourseSectionId}/StatusChanges"))!.ToList();

        /// <summary>
        /// No id: fetches status changes from the route that has no section segment.
        /// </summary>
        public async Task<List<TermCourseSectionStatusChangeModel>> GetStatusChangesList() => (await HttpClient.GetFromJsonAsync<TermCourseSectionStatusChangeModel[]>($"TermCourseSections/StatusChanges"))!.ToList();

        public async Task<HttpResponseMessage> PostBatchRegistrationAsync(BatchStudentRegistrationModel model) => await HttpClient.PostAsJsonAsync("TermCourseSections/Register/Batch", model);

        public async Task<TermCourseSectionModel> GetSimplifiedVersionByIdAsync(int termCourseSectionId) => await HttpClient.GetFromJsonAsync<TermCourseSectionModel>($"TermCourseSections/{termCourseSectionId}?IsSimpleVersion=true");

        /// <summary>
        /// Returns the deserialized sequence as it is, with no ToList, so a JSON null body comes
        /// back as null instead of throwing.
        /// </summary>
        public async Task<IEnumerable<TermCourseSectionSpecificMeetingTimeModel>> GetSpecificMeetingTimesBySectionAsync(int termCourseSectionId) => await HttpClient.GetFromJsonAsync<IEnumerable<TermCourseSectionSpecificMeetingTimeModel>>($"TermCourseSections/{termCourseSectionId}/SpecificMeetingTimes");

        public async Task<IEnumerable<RV.SpecificMeetingTimesStudentAttendancesModel>> GetSpecificMeetingStudentAttendanceAsync(int termCourseSectionId, int specificMeetingTimeId) => await HttpClient.GetFromJsonAsync<IEnumerable<RV.SpecificMeetingTimesStudentAttendancesModel>>($"TermCourseSections/{termCourseSectionId}/SpecificMeetingTimes/{specificMeetingTimeId}/Attendance");

        /// <summary>
        /// Posts the whole attendance list for one meeting time in a single request.
        /// </summary>
        public async Task<HttpResponseMessage> PostAttendanceBySpecificMeetingTimeAsync(int termCourseSectionId, int specificMeetingTimeId, List<RV.SpecificMeetingTimesStudentAttendancesModel> data) => await HttpClient.PostAsJsonAsync($"TermCourseSections/{termCourseSectionId}/SpecificMeetingTimes/{specificMeetingTimeId}/Attendance", data);
    }
}
