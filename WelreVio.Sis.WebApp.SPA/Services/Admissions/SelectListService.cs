/*
 * Loads option lists for select controls from the OnlineApplicants routes of the AdmissionsAPI
 * named client. Both methods write any exception message to the console and return an empty list
 * instead of throwing.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class SelectListService : ISelectListService
    {
        private readonly HttpClient _httpClient;
        public SelectListService(IHttpClientFactory httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("AdmissionsAPI");
        }

        public async Task<List<SelectOptionModel>> GetCrudList(string entityCollectionName)
        {
            try
            {
                // The collection name is appended as a path segment, e.g. Campuses gives
                // OnlineApplicants/Campuses. A non-success status throws and is caught below.
                return await _httpClient.GetFromJsonAsync<List<SelectOptionModel>>("OnlineApplicants/" + entityCollectionName);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return new List<SelectOptionModel>();
            }
        }

        public async Task<List<SelectOptionModel>> GetCampusesByProgramList(int programId)
        {
            try
            {
                var response = await _httpClient.GetAsync($"OnlineApplicants/Programs/{programId}/Campuses");
                // The status is checked before reading, so an error response yields an empty list
                // without reaching the catch block.
                if (response.IsSuccessStatusCode)
                {
                    // A JSON null body is replaced by an empty list.
                    return await response.Content.ReadFromJsonAsync<List<SelectOptionModel>>() ?? new List<SelectOptionModel>();
                }
                else
                {
                    return new List<SelectOptionModel>();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return new List<SelectOptionModel>();
            }
        }
    }
}
