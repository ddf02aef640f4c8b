/*
 * Wraps the PaymentPlanBatches endpoints of the named "StudentAccountsAPI" HttpClient for the UI.
 * The open and closed lists both fetch the full summary list and split it by status on the client.
 * Single-batch, detail and result reads return whatever the API deserializes to. Start, cancel,
 * finalize, update and detail-update all share one pattern: a success status yields the
 * deserialized response model, and any other status yields a model with IsSuccess false. Callers
 * of those methods should therefore check IsSuccess. The payment delete instead hands back the raw
 * response.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class PaymentPlanBatchesService : IPaymentPlanBatchesService
    {
        /// <summary>
        /// Created once per service instance, so every call below goes through the same named
        /// client and is resolved relative to it.
        /// </summary>
        private HttpClient _httpClient;
        /// <summary>
        /// Every request path starts with this segment, e.g. id 7 gives "PaymentPlanBatches/7".
        /// </summary>
        private const string PaymentBatchesControllerName = "PaymentPlanBatches";

        public PaymentPlanBatchesService(IHttpClientFactory httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("StudentAccountsAPI");
        }

        public async Task<IEnumerable<BatchPaymentPlanSummaryModel>> GetOpenBatchSummariesAsync()
        {
            // GetFromJsonAsync throws on a non-success status, so errors surface as exceptions
            // here rather than as an empty list.
            var response = await _httpClient.GetFromJsonAsync<IEnumerable<BatchPaymentPlanSummaryModel>>(PaymentBatchesControllerName);
            // Open and Calculated both count as open. The Where is lazy, so filtering runs only
            // when the caller enumerates the result.
            return response.Where(w => w.Status == BatchPaymentPlanSummaryStatusEnum.Open || w.Status == BatchPaymentPlanSummaryStatusEnum.Calculated);
        }

        public async Task<IEnumerable<BatchPaymentPlanSummaryModel>> GetClosedBatchSummariesAsync()
        {
            var response = await _httpClient.GetFromJsonAsync<IEnumerable<BatchPaymentPlanSummaryModel>>(PaymentBatchesControllerName);
            // Closed and Canceled form the closed list; a status other than these four appears in
            // neither list.
            return response.Where(w => w.Status == BatchPaymentPlanSummaryStatusEnum.Closed || w.Status == BatchPaymentPlanSummaryStatusEnum.Canceled);
        }

        public async Task<BatchPaymentPlanSummaryModel> GetBatchSummaryAsync(int id)
        {
            return await _httpClient.GetFromJsonAsync<BatchPaymentPlanSummaryModel>($"{PaymentBatchesControllerName}/{id}");
        }

        /// <summary>
        /// Same batch path with "/Details" appended, returning the detail rows rather than the
        /// summary.
        /// </summary>
        public async Task<IEnumerable<BatchPaymentPlanDetailModel>> GetBatchDetailsAsync(int id) => await _httpClient.GetFromJsonAsync<IEnumerable<BatchPaymentPlanDetailModel>>($"{PaymentBatchesControllerName}/{id}/Details");

        /// <summary>
        /// "/Results" returns result rows for the batch, e.g. "PaymentPlanBatches/7/Results".
        /// </summary>
        public async Task<IEnumerable<BatchPaymentPlanResultModel>> GetBatchSummaryResultsAsync(int id) => await _httpClient.GetFromJsonAsync<IEnumerable<BatchPaymentPlanResultModel>>($"{PaymentBatchesControllerName}/{id}/Results");

        public async Task<BatchPaymentPlanResponseModel> StartNewBatch(BatchPaymentPlanSummaryModel model)
        {
            // A POST to the bare collection path creates the batch from the full summary model.
            var response = await _httpClient.PostAsJsonAsync<BatchPaymentPlanSummaryModel>(PaymentBatchesControllerName, model);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<BatchPaymentPlanResponseModel>();
            }
            else
            {
                // The server's error body is not read, so the caller only learns that the call
                // failed.
                return new BatchPaymentPlanResponseModel() { IsSuccess = false };
            }
        }

        public async Task<BatchPaymentPlanResponseModel> CancelBatch(int batchId)
        {
            // A PUT to the batch's own path whose body carries only a Status property set to
            // Canceled; no other summary fields are sent.
            var response = await _httpClient.PutAsJsonAsync($"{PaymentBatchesControllerName}/{batchId}", new { Status = BatchPaymentPlanSummaryStatusEnum.Canceled });
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<BatchPaymentPlanResponseModel>();
            }
            else
            {
                return new BatchPaymentPlanResponseModel() { IsSuccess = false };
            }
        }

        public async Task<BatchPaymentPlanResponseModel> PostBatch(int batchId)
        {
            // Finalizing posts to "/Finalize" and repeats the id in the body as BatchId, e.g.
            // batch 7 sends {"BatchId":7} to "PaymentPlanBatches/7/Finalize".
            var response = await _httpClient.PostAsJsonAsync($"{PaymentBatchesControllerName}/{batchId}/Finalize", new { BatchId = batchId });
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<BatchPaymentPlanResponseModel>();
            }
            else
            {
                return new BatchPaymentPlanResponseModel() { IsSuccess = false };
            }
        }

        public async Task<BatchPaymentPlanResponseModel> UpdateBatch(BatchPaymentPlanSummaryModel model)
        {
            // Unlike CancelBatch, the path carries no id, so the batch is identified only by what
            // the serialized model contains.
            var response = await _httpClient.PutAsJsonAsync<BatchPaymentPlanSummaryModel>(PaymentBatchesControllerName, model);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<BatchPaymentPlanResponseModel>();
            }
            else
            {
                return new BatchPaymentPlanResponseModel() { IsSuccess = false };
            }
        }

        public async Task<BatchPaymentPlanResponseModel> UpdateDetails(int batchId, List<BatchPaymentPlanDetailModel> data)
        {
            // The anonymous object serializes to a body with two properties, batchId and data,
            // e.g. {"batchId":7,"data":[...]}, while the id is also in the path.
            var response = await _httpClient.PutAsJsonAsync($"{PaymentBatchesControllerName}/{batchId}/Details", new { batchId, data });

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<BatchPaymentPlanResponseModel>();
            }
            else
            {
                return new BatchPaymentPlanResponseModel() { IsSuccess = false };
            }
        }

        /// <summary>
        /// Removes one payment under the batch and returns the raw response; the caller must
        /// inspect its status itself.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteBatch(int batchId, int paymentId) => await _httpClient.DeleteAsync($"{PaymentBatchesControllerName}/{batchId}/Payments/{paymentId}");
    }
}
