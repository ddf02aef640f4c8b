namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// Answer to a batch action; IsSuccess is false when the request failed, BatchId names the
    /// batch.
    /// </summary>
    public class BatchChargeResponseModel
    {
        public bool IsSuccess { get; set; }

        public int BatchId { get; set; }
    }
}
