/*
 * Typed client for term endpoints, built on CrudServiceBase, whose HttpClient sends every request
 * to paths under Terms. It overrides the single-item lookup so that id 0 makes no request. It adds
 * list, copy, delete, report and exam-code calls, and its list reads deserialize arrays and turn
 * them into lists.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

using WelreVio.Sis.WebApp.Shared.Services.Academics; 

namespace WelreVio.Sis.WebApp.SPA.Services.Academics
{
    public class TermsService(IHttpClientFactory httpClientFactory) : CrudServiceBase<TermListModel, TermEditModel>(httpClientFactory), ITermsService
    {
        public override async Task<TermEditModel> GetAsync(int id)
        {
            // Id 0 returns null without any request, so callers of GetAsync must handle a null
            // result.
            if (id == 0)
            {
                return null;
            }

            return await base.GetAsync(id);
        }

        /// <summary>
        /// Dates are sent in round-trip "O" format, e.g. 2024-01-15T00:00:00.0000000. The + of a
        /// UTC offset is URL-escaped here.
        /// </summary>
        public async Task<List<TermEditModel>> GetChildrenAsync(int id, DateTime lowDate, DateTime highDate)
        {
            // The DateTime Kind decides the suffix: UTC values end in Z, local ones in an offset,
            // and unspecified ones in nothing.
            return (await HttpClient.GetFromJsonAsync<TermEditModel[]>($"Terms/{id}/children?lowDate={Uri.EscapeDataString(lowDate.ToString("O"))}&highDate={Uri.EscapeDataString(highDate.ToString("O"))}"))!.ToList();
        }

        public async Task<List<TermEditModel>> GetEditItemListAsync()
        {
            return (await HttpClient.GetFromJsonAsync<TermEditModel[]>($"Terms"))!.ToList();
        }

        public async Task<HttpResponseMessage> CopyAsync(int fromId, int toId, TermCopyModel model)
        {
            return await HttpClient.PostAsJsonAsync($"Terms/{fromId}/CloneTo/{toId}", model);
        }

        public async Task<List<TermCourseSectionModel>> GetAllCourseSectionsAsync()
        {
            // The term segment is the literal 0; GetStartTermUsed uses the same form for its
            // route.
            return (await HttpClient.GetFromJsonAsync<TermCourseSectionModel[]>("Terms/0/CourseSections"))!.ToList();
        }

        public async Task<HttpResponseMessage> DeleteTermsAsync(int termId)
        {
            return await HttpClient.DeleteAsync($"Terms/{termId}");
        }

        public async Task<List<TermRegistrationSummaryModel>> GetRegistrationSummary(int termId, bool registeredStudentsOnly = false)
        {
            // The bool is interpolated as True or False, for example
            // Terms/7/RegistrationSummaryReport?registeredStudentsOnly=False, not as the 1 or 0
            // used by the section service.
            return await HttpClient.GetFromJsonAsync<List<TermRegistrationSummaryModel>>($"Terms/{termId}/RegistrationSummaryReport?registeredStudentsOnly={registeredStudentsOnly}");
        }
        
        public async Task<List<TermRegistrationStudentDetailModel>> GetRegistrationStudentDetail(int termId, int courseId)
        {
            return await HttpClient.GetFromJsonAsync<List<TermRegistrationStudentDetailModel>>($"Terms/{termId}/RegistrationStudentDetailReport?courseId={courseId}");
        }

        public async Task<HttpResponseMessage> GenerateRandomExamCodes(int termId, int minValue, int maxValue, bool replaceExisting)
        {
            // termId is sent twice, in the path and in the anonymous body, whose property names
            // come from the variable names.
            return await HttpClient.PostAsJsonAsync($"Terms/{termId}/GenerateRandomExamCodes", new {termId, minValue, maxValue, replaceExisting });
        }
        public async Task<List<StudentTermModel>> GetStartTermUsed()
        {
            return (await HttpClient.GetFromJsonAsync<StudentTermModel[]>("Terms/0/StudentsStartTerms"))!.ToList();
        }
    }
}
