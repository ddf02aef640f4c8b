namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

/// <summary>
/// Status of a scheduled refund; the values are the Ids of the status options the award form
/// lists.
/// </summary>
public enum ScheduledRefundStatus
{
    Scheduled = 1,
    Paid = 2
}
