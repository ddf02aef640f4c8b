/*
 * Follows the same shape as the payment batch calls, but no result here is nullable. Batch actions
 * return BatchPaymentPlanResponseModel, details are updated as one whole list per batch, and
 * results are read by batch id.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Batches that create payment plans: summaries, details, results and the batch actions.
    /// </summary>
    public interface IPaymentPlanBatchesService
    {
        Task<IEnumerable<BatchPaymentPlanSummaryModel>> GetOpenBatchSummariesAsync();

        Task<IEnumerable<BatchPaymentPlanSummaryModel>> GetClosedBatchSummariesAsync();

        Task<BatchPaymentPlanSummaryModel> GetBatchSummaryAsync(int id);

        Task<IEnumerable<BatchPaymentPlanDetailModel>> GetBatchDetailsAsync(int id);

        Task<IEnumerable<BatchPaymentPlanResultModel>> GetBatchSummaryResultsAsync(int id);

        Task<BatchPaymentPlanResponseModel> StartNewBatch(BatchPaymentPlanSummaryModel model);

        Task<BatchPaymentPlanResponseModel> CancelBatch(int batchId);

        Task<BatchPaymentPlanResponseModel> PostBatch(int batchId);

        Task<BatchPaymentPlanResponseModel> UpdateBatch(BatchPaymentPlanSummaryModel model);

        Task<BatchPaymentPlanResponseModel> UpdateDetails(int batchId, List<BatchPaymentPlanDetailModel> data);

        /// <summary>
        /// Takes a batch id and a paymentId, and returns the raw response.
        /// </summary>
        Task<HttpResponseMessage> DeleteBatch(int batchId, int paymentId);
    }
}
