/*
 * Queries the "Terms" endpoints of the "FacilitiesAPI" client for the term list and for one term's
 * room assignments filtered by campus. The client and controller name are fixed in the
 * constructor, and every path is built from that controller name.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Facilities
{
    public class TermsService : ITermsService
    {
        private string _apiEndpointName;
        private readonly HttpClient _httpClient;
        private string _controllerName;

        public TermsService(IHttpClientFactory httpClientFactory)
        {
            _apiEndpointName = "FacilitiesAPI";
            _controllerName = "Terms";
            _httpClient = httpClientFactory.CreateClient(_apiEndpointName);
        }

        public async Task<List<RoomAssignmentListModel>> GetRoomAssignmentsListAsync(int termId, int campusId)
        {
            // For term 3 and campus 2, the request is Terms/3/RoomAssignments?campusId=2.
            return await _httpClient.GetFromJsonAsync<List<RoomAssignmentListModel>>($"{_controllerName}/{termId}/RoomAssignments?campusId={campusId}");
        }

        public async Task<List<TermListModel>> GetListAsync()
        {
            return await _httpClient.GetFromJsonAsync<List<TermListModel>>($"{_controllerName}");
        }

    }
}
