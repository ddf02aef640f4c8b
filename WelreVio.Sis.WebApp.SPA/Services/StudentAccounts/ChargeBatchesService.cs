/*
 * Wraps the charge-batch endpoints of the student-accounts API using the named client
 * "StudentAccountsAPI". Both the open and closed summaries fetch the same full list and split it
 * by status on the client. Batch mutations share one pattern: on a success status the body is read
 * as a BatchChargeResponseModel, and on any other status a new model with IsSuccess false is
 * returned without reading the body or throwing. Student-group, delete and upload calls instead
 * return the raw HttpResponseMessage. A batch is created with StartNewBatch, whose response is
 * read into the model shown above, and later ids address that batch in the route.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class ChargeBatchesService : IChargeBatchesService
    {
        private readonly HttpClient _httpClient;
        /// <summary>
        /// This is the route root for every call except UpdateBatchCharge, which spells out the
        /// same text.
        /// </summary>
        private const string ChargeBatchesControllerName = "ChargeBatches";

        public ChargeBatchesService(IHttpClientFactory httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("StudentAccountsAPI");
        }

        public async Task<IEnumerable<BatchChargeSummaryModel>?> GetOpenBatchChargeSummariesAsync()
        {
            var chargeBatches =
                await _httpClient.GetFromJsonAsync<IEnumerable<BatchChargeSummaryModel>?>(ChargeBatchesControllerName);

            // Where is deferred, so the filter runs when the caller enumerates the result. A null
            // body yields null rather than an empty sequence. A status other than the four named
            // ones appears in neither the open nor the closed list.
            return chargeBatches?.Where(w => 
                w.Status == BatchChargeSummaryStatusEnum.InProgress || 
                w.Status == BatchChargeSummaryStatusEnum.ReadyToPost);
        }

        public async Task<IEnumerable<BatchChargeSummaryModel>?> GetClosedBatchChargeSummariesAsync()
        {
            var chargeBatches =
                await _httpClient.GetFromJsonAsync<IEnumerable<BatchChargeSummaryModel>?>(ChargeBatchesControllerName);

            return chargeBatches?.Where(w =>
                w.Status == BatchChargeSummaryStatusEnum.Completed || 
                w.Status == BatchChargeSummaryStatusEnum.Cancelled);
        }

        public async Task<BatchChargeSummaryModel?> GetBatchChargeSummaryDetailsAsync(int id)
        {
            // GetFromJsonAsync throws on a non-success status, so a missing batch surfaces as an
            // exception rather than null.
            return await _httpClient.GetFromJsonAsync<BatchChargeSummaryModel>($"{ChargeBatchesControllerName}/{id}");
        }

        public async Task<BatchChargeDetailModel?> GetBatchChargeDetailAsync(int batchId, int id)
        {
            return await _httpClient.GetFromJsonAsync<BatchChargeDetailModel>($"{ChargeBatchesControllerName}/{batchId}/Charges/{id}");
        }

        public async Task<BatchChargeResponseModel> StartNewBatch(BatchChargeSummaryModel model)
        {
            var response = await _httpClient.PostAsJsonAsync(ChargeBatchesControllerName, model);

            // A failed status becomes IsSuccess false, so callers test the flag instead of
            // catching. The same check follows in CancelBatch, PostBatch, UpdateBatch and
            // UpdateBatchCharge.
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<BatchChargeResponseModel>();
            }

            return new BatchChargeResponseModel { IsSuccess = false };
        }
        public async Task<BatchChargeResponseModel> CancelBatch(int batchId)
        {
            // The body repeats the batch id from the route as an object with one batchId property;
            // PostBatch uses the same shape.
            var response = await _httpClient.PutAsJsonAsync($"{ChargeBatchesControllerName}/{batchId}/Cancel", new { batchId });

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<BatchChargeResponseModel>();
            }

            return new BatchChargeResponseModel { IsSuccess = false };
        }

        public async Task<BatchChargeResponseModel> PostBatch(int batchId)
        {
            var response = await _httpClient.PutAsJsonAsync($"{ChargeBatchesControllerName}/{batchId}/Finalize", new { batchId });

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<BatchChargeResponseModel>();
            }

            return new BatchChargeResponseModel { IsSuccess = false };
        }

        public async Task<BatchChargeResponseModel> UpdateBatch(BatchChargeSummaryModel model)
        {
            var response = await _httpClient.PutAsJsonAsync(ChargeBatchesControllerName, model);

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<BatchChargeResponseModel>();
            }

            return new BatchChargeResponseModel { IsSuccess = false };
        }

        public async Task<HttpResponseMessage> AddStudentGroupToBatch(int batchId, int studentGroupId, CancellationToken token)
        {
            // Only this call forwards a cancellation token, so the caller can abandon it.
            return await _httpClient.PostAsJsonAsync($"{ChargeBatchesControllerName}/{batchId}/StudentGroup", new { batchId, studentGroupId }, token);
        }

        public async Task<BatchChargeResponseModel> UpdateBatchCharge(int batchId, BatchChargeDetailModel model)
        {
            // A single charge is sent as a one-item list under "models" next to batchId; the batch
            // is in the body, not the route.
            var response = await _httpClient.PutAsJsonAsync("ChargeBatches/Charges", new { batchId, models = new List<BatchChargeDetailModel> { model } });

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<BatchChargeResponseModel>();
            }

            return new BatchChargeResponseModel { IsSuccess = false };
        }

        public async Task<HttpResponseMessage> DeleteBatchCharge(int batchId, int chargeId)
        {
            // The raw response is returned, so the caller must check the status itself; the same
            // holds for the upload below.
            return await _httpClient.DeleteAsync($"{ChargeBatchesControllerName}/{batchId}/Charges/{chargeId}");
        }

        public async Task<HttpResponseMessage> UploadChargesFileAsync(int batchId, MultipartFormDataContent content)
        {
            // The multipart content is posted exactly as the caller built it; this method adds no
            // parts or headers.
            return await _httpClient.PostAsync($"{ChargeBatchesControllerName}/{batchId}/UploadChargesFile", content);
        }
    }
}
