namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A transaction type billed by a fee schedule version, with its rates.
    /// </summary>
    public class FeeScheduleTransactionTypeModel
    {
        public int Id { get; set; }

        public int TransactionTypeId { get; set; }

        public string? TransactionTypeName { get; set; }

        public string? FeeScheduledName { get; set; }

        public List<FeeScheduleTransactionTypeRateModel> Rates { get; set; } = new();
    }
}
