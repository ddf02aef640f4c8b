namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

/// <summary>
/// Status of a scheduled disbursement; the values are the Ids of the status options the award
/// form lists.
/// </summary>
public enum ScheduledDisbursementStatus
{
    Scheduled = 1,
    ReadyToPay = 2,
    Paid = 3,
    Canceled = 4
}
