namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// Status of a payment plan batch: Open and Calculated count as open, Closed and Canceled as
    /// closed.
    /// </summary>
    public enum BatchPaymentPlanSummaryStatusEnum
    {
        Open,
        Calculated,
        Closed,
        Canceled,
        Added,
        Posted
    }
}
