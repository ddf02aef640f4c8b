namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One band of a refund method: up to MaxEnrollPercent of the enrollment (or MaxDaysComplete
    /// days) completed, PercentToRefund is refunded, or a pro rata share.
    /// </summary>
    public class RefundMethodPercentModel
    {
        public int Id { get; set; }

        public int RefundMethodModelId { get; set; }

        public decimal MaxEnrollPercent { get; set; }

        public int MaxDaysComplete { get; set; }

        public decimal PercentToRefund { get; set; }

        public bool IsProrata { get; set; }
    }
}
