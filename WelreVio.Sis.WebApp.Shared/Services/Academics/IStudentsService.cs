/*
 * Declares the student contract, which covers records held per student id: courses and
 * registrations, attendance, designations, groups, holds, status changes, terms, personal time,
 * activities, advisors, grades, enrollments, organizations and duplicate merging. It is not built
 * on the CRUD service. Reads return typed lists or models, and writes return raw HTTP responses
 * that the caller must check. A few reads span all students, such as room assignment and status
 * reports, and search works by text or by a top count.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IStudentsService
{
    /// <summary>
    /// includeChangeLogs defaults to false, so change logs are asked for only when the caller
    /// passes true.
    /// </summary>
    Task<List<StudentCourseModel>> GetCourseListAsync(int studentId, bool includeChangeLogs = false);

    Task<List<StudentCourseModel>> GetStudentCourseSectionsAsync(int studentId);

    Task<List<StudentCourseModel>> GetCourseRegistrationsListAsync(int studentId);

    /// <summary>
    /// Both this call and GetCourseForRegistrationAsync take a nullable section id, so a course can
    /// be requested before any section is chosen.
    /// </summary>
    Task<StudentCourseModel> GetCourseAsync(int studentId, int id, int? sectionId);

    Task<StudentCourseModel> GetCourseForRegistrationAsync(int studentId, int id, int? sectionId);

    Task<List<StudentAttendanceModel>> GetAttendanceListAsync(int studentId);

    Task<HttpResponseMessage> PostStudentAttendanceListAsync(int studentId, StudentAttendanceModel studentAttendance);

    Task<List<StudentDesignationModel>> GetStudentDesignationsAsync(int studentId);

    Task<List<StudentGroupListModel>> GetGroupListAsync(int studentId);

    /// <summary>
    /// Returns a plain bool for the named process, so a caller can check it without parsing a
    /// response.
    /// </summary>
    Task<bool> IsProcessOnHold(int studentId, string processName);

    Task<List<StudentHoldListModel>> GetHoldListAsync(int studentId);

    /// <summary>
    /// This overload adds includeReleasedDays as an int; the one-argument overload above passes no
    /// such value.
    /// </summary>
    Task<List<StudentHoldListModel>> GetHoldListAsync(int studentId, int includeReleasedDays);

    Task<List<StudentStatusListModel>> GetStatusChangeListAsync(int studentId);

    /// <summary>
    /// Lists the statuses that PostStatusChange can be given for this student, so a caller can fill
    /// its choices from here.
    /// </summary>
    Task<List<StatusModel>> GetValidStatusTransitionsListAsync(int studentId);

    Task<HttpResponseMessage> AddHold(int studentId, StudentHoldAddNewModel holdModel);

    Task<HttpResponseMessage> ReleaseHold(int studentId, StudentHoldReleaseModel releaseModel);

    Task<HttpResponseMessage> SaveDesignation(int studentId, StudentDesignationModel model);

    Task<HttpResponseMessage> DeleteDesignation(int studentId, StudentDesignationModel model);

    Task<HttpResponseMessage> PostStatusChange(int studentId, StudentStatusChangeModel statusChangeModel);

    Task<HttpResponseMessage> UndoStatusChange(int studentId, StudentUndoStatusModel undoModel);

    Task<List<StudentTermModel>> GetTermListAsync(int studentId);

    Task<List<PersonalTimeModel>> GetPersonalTimesAsync(int studentId);

    /// <summary>
    /// associated defaults to false, so plain calls add the course without that flag set.
    /// </summary>
    Task<HttpResponseMessage> AddCourse(int studentId, int courseId, bool associated = false);

    Task<HttpResponseMessage> AddPersonalTime(int studentId, PersonalTimeModel personalTime);

    Task<HttpResponseMessage> DeletePersonalTime(int studentId, int id);

    Task<StudentDetailModel> GetDetailsAsync(int studentId);

    /// <summary>
    /// Takes the same single student id and returns the same StudentDetailModel type as
    /// GetDetailsAsync, but it is a separate call.
    /// </summary>
    Task<StudentDetailModel> GetAsync(int studentId);

    Task<HttpResponseMessage> LinkPortalAccount(int studentId);

    /// <summary>
    /// Reads details for many students in one call, keyed by the id list.
    /// </summary>
    Task<List<StudentDetailModel>> GetListAsync(List<int> studentIds);

    Task<List<StudentActivityModel>> GetStudentActivitiesAsync(int studentId);

    Task<List<StudentRoomAssignmentModel>> GetStudentForRoomAssignmentAsync();

    Task<List<StudentStatusReportDetailModel>> GetStudentStatusReportDetailAsync();

    Task<List<StudentStatusReportSummaryModel>> GetStudentStatusReportSummaryAsync();

    Task<HttpResponseMessage> AddStudentActivityAsync(int studentId, StudentActivityEditModel model);

    Task<HttpResponseMessage> UpdateStudentActivityAsync(int studentId, StudentActivityMessageModel model);

    /// <summary>
    /// Deleting an activity takes the edit model as well as the student id and the activity id.
    /// </summary>
    Task<HttpResponseMessage> DeleteStudentActivityAsync(int studentId, int activityId, StudentActivityEditModel model);

    Task<HttpResponseMessage> UpdateAsync(StudentDetailModel model);

    Task<HttpResponseMessage> AddNewEnrollmentAsync(NewStudentEnrollmentModel model);

    Task<HttpResponseMessage> TransferProgramAsync(StudentProgramTransferModel model);

    Task<HttpResponseMessage> ChangeProgramAsync(StudentProgramChangeModel model);

    Task<List<AdvisorListModel>> GetStudentAdvisorsAsync(int studentId);

    Task<HttpResponseMessage> SaveAdvisorAsync(int studentId, int advisorId, AdvisorEditModel advisorModel);

    Task<HttpResponseMessage> DeleteAdvisorAsync(int studentId, int advisorId);

    Task<List<StudentQueryResponseModel>> GetTopAsync(int amount);

    /// <summary>
    /// Both the top and search calls take an amount and return StudentQueryResponseModel lists;
    /// search adds the text to match.
    /// </summary>
    Task<List<StudentQueryResponseModel>> SearchAsync(string searchText, int amount);

    /// <summary>
    /// Identifies the class by course id, term id and section code, and the section record id may
    /// be null. numericGrade is nullable, statusDate defaults to null and canRetake defaults to
    /// false, so callers pass these only when they apply.
    /// </summary>
    Task<HttpResponseMessage> PostStudentGrade(int studentId, int? studentTermCourseSectionId, int courseId, int termId, string sectionCode, decimal? numericGrade, string letterGrade, string comment, string status, DateOnly? statusDate = null, bool canRetake = false);

    /// <summary>
    /// Unlike PostStudentGrade, this call needs a non-nullable section record id, so removing a
    /// grade requires a known section record.
    /// </summary>
    Task<HttpResponseMessage> RemoveStudentGrade(int studentId, int studentTermCourseSectionId, int courseId, int termId, string sectionCode, string comment);

    Task<List<StudentTermUsageModel>> GetTermUsageListAsync(int studentId);

    Task<List<StudentProgramEnrollmentModel>> GetStudentEnrollments(int studentId);

    /// <summary>
    /// Returns the raw response rather than a typed list, so callers parse the prerequisites from
    /// its content.
    /// </summary>
    Task<HttpResponseMessage> GetCoursePrerequisites(int studentId, int courseId);

    Task<List<StudentStudentOrganizationModel>> GetStudentOrganizationsAsync(int studentId);

    Task<StudentStudentOrganizationModel> GetStudentOrganizationAsync(int studentId, int studentStudentOrganizationId);

    Task<HttpResponseMessage> SaveStudentOrganization(int studentId, StudentStudentOrganizationModel model);

    Task<HttpResponseMessage> DeleteStudentOrganization(int studentId, StudentStudentOrganizationModel model);

    /// <summary>
    /// Lists candidate duplicate records. MergeStudent takes a student id with a merge model.
    /// </summary>
    Task<List<StudentMatchModel>> GetPossibleDupMatchesAsync(int studentId);

    Task<HttpResponseMessage> MergeStudent(int studentId, StudentMergeModel model);

    /// <summary>
    /// Removes a course by the same course id that AddCourse takes.
    /// </summary>
    Task<HttpResponseMessage> DeleteCourseAsync(int studentId, int courseId);
}
