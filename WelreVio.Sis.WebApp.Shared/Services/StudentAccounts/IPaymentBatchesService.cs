/*
 * Batches are addressed by int id, and payments inside a batch by the batchId plus a payment id.
 * Start, cancel, post and the updates return a nullable BatchPaymentResponseModel, while the group
 * add, payment delete and file upload return the raw HttpResponseMessage.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Batches of payments: open and closed summaries, the payments of a batch, and the batch
    /// actions.
    /// </summary>
    public interface IPaymentBatchesService
    {
        Task<IEnumerable<BatchPaymentSummaryModel>?> GetOpenBatchPaymentSummariesAsync();

        Task<IEnumerable<BatchPaymentSummaryModel>?> GetClosedBatchPaymentSummariesAsync();

        Task<BatchPaymentSummaryModel?> GetBatchPaymentSummaryDetailsAsync(int id);

        Task<BatchPaymentDetailModel?> GetBatchPaymentDetailAsync(int batchId, int id);

        Task<BatchPaymentResponseModel?> StartNewBatch(BatchPaymentSummaryModel model);

        Task<BatchPaymentResponseModel?> CancelBatch(int batchId);

        Task<BatchPaymentResponseModel?> PostBatch(int batchId);

        Task<BatchPaymentResponseModel?> UpdateBatch(BatchPaymentSummaryModel model);

        /// <summary>
        /// The only call here that takes a CancellationToken, which the caller passes in.
        /// </summary>
        Task<HttpResponseMessage> AddStudentGroupToBatch(int batchId, int studentGroupId, CancellationToken token);

        Task<BatchPaymentResponseModel?> UpdateBatchPayment(int batchId, BatchPaymentDetailModel model);

        Task<HttpResponseMessage> DeleteBatchPayment(int batchId, int paymentId);

        /// <summary>
        /// The payments file goes as multipart form content built by the caller.
        /// </summary>
        Task<HttpResponseMessage> UploadPaymentsFileAsync(int batchId, MultipartFormDataContent content);
    }
}
