/*
 * Maps a lookup key to a list of GenericTypeModel values, choosing the backend by key: student
 * statuses come from the system configuration API and GPA types from the academics API.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using System.Net.Http;
using System.Net.Http.Json;
using IEnumTypesService = WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService.IEnumTypesService;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration
{
    public class EnumTypesService : IEnumTypesService
    {
        protected readonly HttpClient HttpClientSystemConfiguration;
        protected readonly HttpClient HttpClientAcademics;
        protected readonly HttpClient HttpClientAdmissions;
        protected readonly string ControllerName;


        public EnumTypesService(IHttpClientFactory httpClientFactory)
        {
            ControllerName = "EnumTypes";
            HttpClientSystemConfiguration = httpClientFactory.CreateClient("SystemConfigurationAPI");
            HttpClientAcademics = httpClientFactory.CreateClient("AcademicsAPI");
            HttpClientAdmissions = httpClientFactory.CreateClient("AdmissionsAPI");
        }

        public async Task<List<GenericTypeModel>> GetEnumValues(string entityAttribute)
        {
            // Keys match exactly and case-sensitively; both known keys pass activeOnly=false, so
            // inactive entries are included. Any other key, null included, returns an empty list
            // without a request.
            return entityAttribute switch
            {
                "studentstatus" => await HttpClientSystemConfiguration.GetFromJsonAsync<List<GenericTypeModel>>("Statuses?activeOnly=false"),
                "studentgpa" => await HttpClientAcademics.GetFromJsonAsync<List<GenericTypeModel>>("GpaTypes?activeOnly=false"),
                _ => [],
            };
        }
    }
}
