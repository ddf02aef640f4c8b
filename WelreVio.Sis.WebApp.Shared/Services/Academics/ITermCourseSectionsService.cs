/*
 * Declares the term course section contract, which is CRUD on TermCourseSectionModel plus lookups
 * by term or course within a campus. It also covers registering students and changing their
 * sections, rosters, books, assignments, lessons, status changes and attendance at specific
 * meeting times. RV is an alias for the same models namespace that is also imported plainly, so
 * RV.SpecificMeetingTimesStudentAttendancesModel names the same type as the unqualified name.
 */
using RV = WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface ITermCourseSectionsService : ICrudService<TermCourseSectionModel, TermCourseSectionModel>
{
    /// <summary>
    /// includeFullModel must always be passed, while includeMeetingTimes defaults to false;
    /// GetByCourseAsync has no meeting time flag.
    /// </summary>
    Task<List<TermCourseSectionModel>> GetByTermAsync(int termId, int campusId, bool includeFullModel, bool includeMeetingTimes = false);

    Task<List<TermCourseSectionModel>> GetByCourseAsync(int courseId, int campusId, bool includeFullModel);

    /// <summary>
    /// Registration takes flags to override the registration hold and prerequisites. It returns a
    /// response that callers check, and gradeScaleId may be null.
    /// </summary>
    Task<HttpResponseMessage> RegisterStudent(int id, int studentId, bool isRetake, string comment, bool overrideRegHold, bool overridePrereqs, int? gradeScaleId);

    Task<HttpResponseMessage> UnregisterStudentSelectedCourse(int id, int studentId);

    /// <summary>
    /// This overload omits isAudit. Both ChangeStudentSection forms return a bare Task, so callers
    /// get no response status to check.
    /// </summary>
    Task ChangeStudentSection(int fromSectionId, int toSectionId, int studentId);

    Task ChangeStudentSection(int fromSectionId, int toSectionId, int studentId, bool isAudit);

    Task RemoveStudentSelectedCourse(int id, int studentId);

    /// <summary>
    /// This overload omits isAudit. Like the section change calls, both forms return a bare Task
    /// with no response.
    /// </summary>
    Task SaveStudentSelectedCourse(int id, int studentId, string comment, bool overrideRegHold, bool overridePrereqs);

    Task SaveStudentSelectedCourse(int id, int studentId, bool isAudit, string comment, bool overrideRegHold, bool overridePrereqs);

    Task<HttpResponseMessage> UpdateStudentCourseAsync(StudentCourseModel model, int studentId);

    Task<List<TermCourseSectionAssignmentModel>> GetAssignmentsBySectionIdAsync(int sectionId);

    Task<List<TermCourseSectionLessonModel>> GetLessonsBySectionIdAsync(int sectionId);

    Task<List<TermCourseSectionBookModel>> GetBooksAsync(int termId);

    Task<List<StudentRosterModel>> GetStudentsAsync(int termId);

    Task<List<TermCourseSectionStatusChangeModel>> GetStatusChanges(int termCourseSectionId);

    Task<List<TermCourseSectionStatusChangeModel>> GetStatusChangesList();

    /// <summary>
    /// Registers many students through one batch model in a single call.
    /// </summary>
    Task<HttpResponseMessage> PostBatchRegistrationAsync(BatchStudentRegistrationModel model);

    Task<TermCourseSectionModel> GetSimplifiedVersionByIdAsync(int termCourseSectionId);

    Task<IEnumerable<TermCourseSectionSpecificMeetingTimeModel>> GetSpecificMeetingTimesBySectionAsync(int termCourseSectionId);

    Task<IEnumerable<RV.SpecificMeetingTimesStudentAttendancesModel>> GetSpecificMeetingStudentAttendanceAsync(int termCourseSectionId, int specificMeetingTimeId);

    /// <summary>
    /// Posts every attendance row for one meeting time in a single call, keyed by both the section
    /// id and the meeting time id.
    /// </summary>
    Task<HttpResponseMessage> PostAttendanceBySpecificMeetingTimeAsync(int termCourseSectionId, int specificMeetingTimeId, List<RV.SpecificMeetingTimesStudentAttendancesModel> data);
}
