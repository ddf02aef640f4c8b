namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// Status of a payment batch. The values 0..3 are those the payment batch service filters on.
    /// </summary>
    public enum BatchPaymentSummaryStatusEnum
    {
        NotPosted = 0,
        Posted = 1,
        Started = 2,
        PostFailed = 3,
        Open = 4,
        Canceled = 5
    }
}
