namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One billing rate band of a fee schedule transaction type: from Low to High units, a rate
    /// per unit of measure, a flat amount and an overage.
    /// </summary>
    public class FeeScheduleTransactionTypeRateModel
    {
        public int Id { get; set; }

        public int FeeScheduleTransactionTypeId { get; set; }

        public string? TransactionTypeName { get; set; }

        public decimal Low { get; set; }

        public decimal? High { get; set; }

        public decimal? Rate { get; set; }

        public string? Per { get; set; }

        public decimal? FlatAmount { get; set; }

        public decimal? Over { get; set; }
    }
}
