/*
 * Adds two read-only queries to the employer-job CRUD service: the job types of one job and the
 * current open positions. Both build their route from the base ControllerName, read a JSON array
 * through the base HttpClient, and turn a null body into an empty list.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.CareerServices
{
    public class EmployerJobsService : CrudServiceBase<EmployerJobListModel, EmployerJobEditModel>, IEmployerJobsService
    {
        public EmployerJobsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) { }

        public async Task<List<ReferenceItemModel>> GetJobTypesAsync(int id)
        {
            // For id 12 the request is {ControllerName}/12/JobTypes, and the result is reference
            // items rather than job models.
            var jobTypes = await HttpClient.GetFromJsonAsync<ReferenceItemModel[]>($"{ControllerName}/{id}/JobTypes");

            if (jobTypes == null)
            {
                return new List<ReferenceItemModel>();
            }

            return jobTypes.ToList();
        }
        
        public async Task<List<EmployerJobListModel>> GetOpenPositionsAsync()
        {
            // Takes no arguments, so the route is always {ControllerName}/OpenPositions, read as
            // job list models.
            var jobTypes = await HttpClient.GetFromJsonAsync<EmployerJobListModel[]>(ControllerName + "/OpenPositions");

            if (jobTypes == null)
            {
                return new List<EmployerJobListModel>();
            }

            return jobTypes.ToList();
        }
    }
}
