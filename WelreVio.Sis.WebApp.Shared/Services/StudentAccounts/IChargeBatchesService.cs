using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Batches of charges: open and closed summaries, the charges of a batch, and the batch
    /// actions (start, cancel, post, update, add a student group, import a file).
    /// </summary>
    public interface IChargeBatchesService
    {
        Task<IEnumerable<BatchChargeSummaryModel>?> GetOpenBatchChargeSummariesAsync();

        Task<IEnumerable<BatchChargeSummaryModel>?> GetClosedBatchChargeSummariesAsync();

        Task<BatchChargeSummaryModel?> GetBatchChargeSummaryDetailsAsync(int id);

        Task<BatchChargeDetailModel?> GetBatchChargeDetailAsync(int batchId, int id);

        Task<BatchChargeResponseModel> StartNewBatch(BatchChargeSummaryModel model);

        Task<BatchChargeResponseModel> CancelBatch(int batchId);

        Task<BatchChargeResponseModel> PostBatch(int batchId);

        Task<BatchChargeResponseModel> UpdateBatch(BatchChargeSummaryModel model);

        Task<HttpResponseMessage> AddStudentGroupToBatch(int batchId, int studentGroupId, CancellationToken token);

        Task<BatchChargeResponseModel> UpdateBatchCharge(int batchId, BatchChargeDetailModel model);

        Task<HttpResponseMessage> DeleteBatchCharge(int batchId, int chargeId);

        Task<HttpResponseMessage> UploadChargesFileAsync(int batchId, MultipartFormDataContent content);
    }
}
