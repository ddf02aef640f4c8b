/*
 * Extends the CrudServiceBase-backed lead service with three calls. One fetches students matching
 * a lead, one links a lead to a student, and one fetches person list entries for several leads in
 * a single request.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class LeadsService : CrudServiceBase<LeadListModel, LeadEditModel>, ILeadsService
    {
        public LeadsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {

        }

        public async Task<List<StudentMatchModel>> FindStudentMatches(int leadId)
        {
            // The matches arrive as a JSON array from ControllerName/{leadId}/MatchingStudents and
            // are copied into a list.
            var jsonResponse = await HttpClient.GetFromJsonAsync<StudentMatchModel[]>(ControllerName + $"/{leadId}/MatchingStudents");

            return jsonResponse.ToList();
        }

        public async Task<HttpResponseMessage> SaveLink(LinkLeadModel data)
        {
            // Both ids are read from the model into the path, e.g. lead 8 and student 15 give
            // ControllerName/8/Link/15. The whole LinkLeadModel is also sent as the body.
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{data.LeadId}/Link/{data.StudentId}", data);
        }
        
              public async Task<List<PersonListModel>> GetListByIdAsync(List<int> leadIds)
        {
            // The ids are joined with commas into one path segment, e.g. [3, 7, 12] gives
            // ControllerName/3,7,12/List. An empty list leaves that segment empty.
            var ids = string.Join(",", leadIds);
            return await HttpClient.GetFromJsonAsync<List<PersonListModel>>(ControllerName + "/" + ids + "/List");
        }
    }
}
