
/*
 * Six calls share one shape, a term id plus an array of term course section ids, each returning
 * the raw HTTP response for courses, instructors, students, registrations, attendance or grades.
 */
namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

public interface ILMSService
{
    Task<HttpResponseMessage> SyncCourses(int termId, int[] termCourseSectionIds);

    Task<HttpResponseMessage> SyncInstructors(int termId, int[] termCourseSectionIds);

    Task<HttpResponseMessage> SyncStudents(int termId, int[] termCourseSectionIds);

    Task<HttpResponseMessage> SyncRegistrations(int termId, int[] termCourseSectionIds);

    Task<HttpResponseMessage> SyncAttendance(int termId, int[] termCourseSectionIds);

    Task<HttpResponseMessage> SyncGrades(int termId, int[] termCourseSectionIds);
}
