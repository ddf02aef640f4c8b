/*
 * A plain data holder for one transaction type as a list row: its kind, an optional default
 * amount, and flags for financial aid, miscellaneous receipts and the tax slips it is included in.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A transaction type as lists show it. ChargeOrPayment is "C" or "P".
    /// </summary>
    public class TransactionTypeListModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string ChargeOrPayment { get; set; } = string.Empty;

        /// <summary>
        /// Null means the type has no default amount, which is not the same as a default of zero.
        /// </summary>
        public decimal? DefaultAmount { get; set; }

        public bool IsFinancialAid { get; set; }

        public bool UseForMiscReceipts { get; set; }

        public bool IncludeIn1098T { get; set; }

        public bool IncludeInT2202 { get; set; }

        public bool IncludeInT4A { get; set; }

        public bool IsSelected { get; set; }

        public string? GlMapCode { get; set; }
    }
}
