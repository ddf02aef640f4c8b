namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A transaction type that a refund method refunds.
    /// </summary>
    public class RefundMethodTransactionTypeModel
    {
        public int Id { get; set; }

        public int TransactionTypeId { get; set; }
    }
}
