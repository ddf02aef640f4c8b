/*
 * Adds two read calls to the CrudServiceBase-backed high school service. One lists the high
 * schools of a given institution; the other asks the Top route for a chosen number of entries.
 * Both use the inherited HttpClient and ControllerName.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class HighSchoolsService : CrudServiceBase<HighSchoolListModel, HighSchoolEditModel>, IHighSchoolsService
    {
        public HighSchoolsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
              
        }

        public async Task<List<HighSchoolListModel>> GetHighSchoolListByInstitution(int instid)
        {
                // A non-success status makes GetFromJsonAsync throw. A JSON null body returns null
                // and is turned into an empty list below. Otherwise the array is copied into a new
                // list.
                var response = await HttpClient.GetFromJsonAsync<HighSchoolListModel[]>(ControllerName + "/Institution/" + instid);
                if (response == null) return new List<HighSchoolListModel>();
                return (response ?? Enumerable.Empty<HighSchoolListModel>()).ToList();
        }
        public async Task<List<HighSchoolListModel>> GetTopAsync(int amount)
        {
                // The amount goes straight into the path, e.g. 10 gives ControllerName/Top/10. A
                // JSON null body comes back as null rather than an empty list.
                return await HttpClient.GetFromJsonAsync<List<HighSchoolListModel>>(ControllerName + "/Top/" + amount);
        }
    }
}
