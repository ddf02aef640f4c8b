namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// Status of a charge batch: InProgress and ReadyToPost count as open, Completed and Cancelled
    /// as closed.
    /// </summary>
    public enum BatchChargeSummaryStatusEnum
    {
        InProgress,
        ReadyToPost,
        Completed,
        Cancelled,
        Open,
        Posted,
        Canceled
    }
}
