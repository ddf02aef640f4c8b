/*
 * Triggers LMSSync operations on the academics API for one term. Each of the six methods posts the
 * same array of term course section ids to LMSSync/{termId}/{kind}, where kind is Courses,
 * Instructors, Students, Registrations, Attendance or Grades. Nothing here sequences the calls, so
 * callers choose the order.
 */
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

using System.Net.Http.Json;
namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class LMSService ( IHttpClientFactory httpClientFactory ) : ILMSService
{
	private readonly HttpClient _httpClient = httpClientFactory.CreateClient ( "AcademicsAPI" );
	private readonly string ControllerName = "LMSSync";

	/// <summary>
	/// For example, termId 12 with ids [4,9] sends POST LMSSync/12/Courses with body [4,9], and the
	/// raw response is returned.
	/// </summary>
	public async Task<HttpResponseMessage> SyncCourses ( int termId, int[] termCourseSectionIds ) => 
		await _httpClient.PostAsJsonAsync ( $"{ControllerName}/{termId}/Courses", termCourseSectionIds );

	public async Task<HttpResponseMessage> SyncInstructors ( int termId, int[] termCourseSectionIds ) => 
		await _httpClient.PostAsJsonAsync ( $"{ControllerName}/{termId}/Instructors", termCourseSectionIds );

	public async Task<HttpResponseMessage> SyncStudents ( int termId, int[] termCourseSectionIds ) => 
		await _httpClient.PostAsJsonAsync ( $"{ControllerName}/{termId}/Students", termCourseSectionIds );

	public async Task<HttpResponseMessage> SyncRegistrations ( int termId, int[] termCourseSectionIds ) => 
		await _httpClient.PostAsJsonAsync ( $"{ControllerName}/{termId}/Registrations", termCourseSectionIds );

	public async Task<HttpResponseMessage> SyncAttendance ( int termId, int[] termCourseSectionIds ) => 
		await _httpClient.PostAsJsonAsync ( $"{ControllerName}/{termId}/Attendance", termCourseSectionIds );

	public async Task<HttpResponseMessage> SyncGrades ( int termId, int[] termCourseSectionIds ) => 
		await _httpClient.PostAsJsonAsync ( $"{ControllerName}/{termId}/Grades", termCourseSectionIds );
}
