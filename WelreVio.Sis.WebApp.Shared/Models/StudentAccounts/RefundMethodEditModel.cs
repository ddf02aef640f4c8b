namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A refund method: its refund percentages and the transaction types it refunds.
    /// </summary>
    public class RefundMethodEditModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public List<RefundMethodPercentModel> RefundMethodPercents { get; set; } = new();

        public List<RefundMethodTransactionTypeModel> RefundMethodTransactionTypes { get; set; } = new();

        public bool IsActive { get; set; }
    }
}
