/*
 * Holds one scheduled refund for editing: its date, amount and ScheduledRefundStatus enum value.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class ScheduledRefundEditModel
{
    public int Id { get; set; }

    public DateTime ScheduledDate { get; set; }

    public decimal ScheduledAmount { get; set; }

    public ScheduledRefundStatus ScheduledRefundStatusId { get; set; }
}
