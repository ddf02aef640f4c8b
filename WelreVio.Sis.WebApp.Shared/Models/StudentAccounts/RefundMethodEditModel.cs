namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A refund method: its refund percentages and the transaction types it refunds.
    /// </summary>
    public class RefundMethodEditModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string? Code { get; set; }

        /// <summary>
        /// "T" term or "P" program: the period the refund percentages are measured against.
        /// </summary>
        public string? RefundMethodPeriod { get; set; }

        /// <summary>
        /// "L" last date attended or "D" withdrawal date.
        /// </summary>
        public string? UseDateField { get; set; }

        public decimal ProcessingFee { get; set; }

        public int? ProcessingFeeTransactionTypeId { get; set; }

        public int FullRefundDays { get; set; }

        public List<RefundMethodPercentModel> RefundMethodPercents { get; set; } = new();

        public List<RefundMethodTransactionTypeModel> RefundMethodTransactionTypes { get; set; } = new();

        public bool IsActive { get; set; }
    }
}
