/*
 * Drives payment batches through the "StudentAccountsAPI" client, building every route from
 * PaymentBatchesControllerName except one. Both summary reads fetch the full batch list and split
 * it into open and closed sets on the client. The start, update, cancel, post and payment-update
 * calls catch a non-success status and return a model with IsSuccess false instead of throwing.
 * The remaining writes hand back the raw HttpResponseMessage. Batch and payment ids from the
 * summary and detail reads are the keys the later per-batch calls take.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts;

public class PaymentBatchesService : IPaymentBatchesService
{
    private const string PaymentBatchesControllerName = "PaymentBatches";
    private readonly HttpClient _httpClient;

    public PaymentBatchesService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient("StudentAccountsAPI");
    }


    public async Task<IEnumerable<BatchPaymentSummaryModel>?> GetOpenBatchPaymentSummariesAsync()
    {
        // Open batches are those whose status is NotPosted or Started.
        return (await _httpClient.GetFromJsonAsync<IEnumerable<BatchPaymentSummaryModel>>(PaymentBatchesControllerName)).
            Where(w => w.Status == BatchPaymentSummaryStatusEnum.NotPosted || // 0
                       w.Status == BatchPaymentSummaryStatusEnum.Started);    // 2
    }

    public async Task<IEnumerable<BatchPaymentSummaryModel>?> GetClosedBatchPaymentSummariesAsync()
    {
        // Closed batches are PostFailed or Posted. A status other than these four appears in
        // neither list.
        return (await _httpClient.GetFromJsonAsync<IEnumerable<BatchPaymentSummaryModel>>(PaymentBatchesControllerName)).
            Where(w => w.Status == BatchPaymentSummaryStatusEnum.PostFailed || // 3
                       w.Status == BatchPaymentSummaryStatusEnum.Posted);      // 1

    }
    public async Task<BatchPaymentSummaryModel?> GetBatchPaymentSummaryDetailsAsync(int id)
    {
        return await _httpClient.GetFromJsonAsync<BatchPaymentSummaryModel>($"{PaymentBatchesControllerName}/{id}");
    }

    public async Task<BatchPaymentDetailModel?> GetBatchPaymentDetailAsync(int batchId, int id)
    {
        return await _httpClient.GetFromJsonAsync<BatchPaymentDetailModel>($"{PaymentBatchesControllerName}/{batchId}/Payments/{id}");
    }

    public async Task<BatchPaymentResponseModel?> StartNewBatch(BatchPaymentSummaryModel model)
    {
        // POST to the collection route creates a batch. On success the server's response model is
        // returned as sent.
        HttpResponseMessage response = await _httpClient.PostAsJsonAsync(PaymentBatchesControllerName, model);
        if (response.IsSuccessStatusCode)
        {
            return await response.Content.ReadFromJsonAsync<BatchPaymentResponseModel>();
        }

        // On failure the response body is not read, so any server detail is lost and only
        // IsSuccess false reaches the caller.
        return new BatchPaymentResponseModel() { IsSuccess = false };
    }

    public async Task<BatchPaymentResponseModel?> CancelBatch(int batchId)
    {
        // The batch id is sent both in the route and in an anonymous body {batchId}.
        HttpResponseMessage response = await _httpClient.PutAsJsonAsync($"{PaymentBatchesControllerName}/{batchId}/Cancel", new { batchId });
        if (response.IsSuccessStatusCode)
        {
            return await response.Content.ReadFromJsonAsync<BatchPaymentResponseModel>();
        }

        return new BatchPaymentResponseModel() { IsSuccess = false };
    }

    public async Task<BatchPaymentResponseModel?> PostBatch(int batchId)
    {
        // Posting a batch calls the "Finalize" route, not a "Post" route.
        HttpResponseMessage response = await _httpClient.PutAsJsonAsync($"{PaymentBatchesControllerName}/{batchId}/Finalize", new { batchId });
        if (response.IsSuccessStatusCode)
        {
            return await response.Content.ReadFromJsonAsync<BatchPaymentResponseModel>();
        }

        return new BatchPaymentResponseModel() { IsSuccess = false };
    }

    public async Task<BatchPaymentResponseModel?> UpdateBatch(BatchPaymentSummaryModel model)
    {
        // Updates PUT the whole summary to the collection route with no id in the path.
        HttpResponseMessage response = await _httpClient.PutAsJsonAsync($"{PaymentBatchesControllerName}", model);
        if (response.IsSuccessStatusCode)
        {
            return await response.Content.ReadFromJsonAsync<BatchPaymentResponseModel>();
        }

        return new BatchPaymentResponseModel() { IsSuccess = false };
    }


    public async Task<HttpResponseMessage> AddStudentGroupToBatch(int batchId, int studentGroupId, CancellationToken token)
    {
        // Only this call forwards a cancellation token.
        return await _httpClient.PostAsJsonAsync($"{PaymentBatchesControllerName}/{batchId}/StudentGroup", new { batchId, studentGroupId }, token);
    }
    public async Task<BatchPaymentResponseModel?> UpdateBatchPayment(int batchId, BatchPaymentDetailModel model)
    {
        // One detail is wrapped in a one-element BatchPaymentDetails list beside batchId. The
        // route is written out literally rather than taken from the constant.
        HttpResponseMessage resp = await _httpClient.PutAsJsonAsync("PaymentBatches/Payments", new { batchId, BatchPaymentDetails = new List<BatchPaymentDetailModel>() { model } }); ;

        if (resp.IsSuccessStatusCode)
        {
            return await resp.Content.ReadFromJsonAsync<BatchPaymentResponseModel>();
        }

        return new BatchPaymentResponseModel() { IsSuccess = false };
    }

    public async Task<HttpResponseMessage> DeleteBatchPayment(int batchId, int paymentId)
    {
        return await _httpClient.DeleteAsync($"{PaymentBatchesControllerName}/{batchId}/Payments/{paymentId}");
    }

    public async Task<HttpResponseMessage> UploadPaymentsFileAsync(int batchId, MultipartFormDataContent content)
    {
        // The caller builds and owns the multipart content. The response is returned unchecked.
        return await _httpClient.PostAsync($"{PaymentBatchesControllerName}/{batchId}/UploadPaymentsFile", content);
    }
}
