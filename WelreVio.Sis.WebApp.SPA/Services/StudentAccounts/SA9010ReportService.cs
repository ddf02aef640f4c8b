/*
 * Client for the Student9010Process endpoint on the named "StudentAccountsAPI" client. It reads
 * the batch list, one batch and that batch's results, and queues a new batch job from selection
 * criteria. The queue call returns the raw response for the caller to check.
 */
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class SA9010ReportService : ISA9010ReportService
    {
        private HttpClient _httpClient;
        /// <summary>
        /// An instance field rather than a const, but it is only read when request paths are built.
        /// </summary>
        private readonly string ControllerName = "Student9010Process";

        public SA9010ReportService(IHttpClientFactory httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("StudentAccountsAPI");
        }

        /// <summary>
        /// Deserialized as an array and returned through the IEnumerable interface type.
        /// </summary>
        public async Task<IEnumerable<Batch9010Model>> GetBatchList() => await _httpClient.GetFromJsonAsync<Batch9010Model[]>(ControllerName);

        public async Task<Batch9010Model> GetBatch(int id) => await _httpClient.GetFromJsonAsync<Batch9010Model>($"{ControllerName}/{id}");

        public async Task<IEnumerable<Student9010ResultModel>> GetBatchResults(int id) => await _httpClient.GetFromJsonAsync<Student9010ResultModel[]>($"{ControllerName}/{id}/Results");

        /// <summary>
        /// Posts the criteria to "Student9010Process/QueueStudent9010BatchJob".
        /// </summary>
        public async Task<HttpResponseMessage> Post9010BatchQueue(Report9010SelectionCriteriaModel request) => await _httpClient.PostAsJsonAsync(ControllerName + "/" + "QueueStudent9010BatchJob", request);
    }
}
