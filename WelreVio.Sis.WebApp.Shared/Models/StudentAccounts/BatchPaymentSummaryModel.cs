/*
 * Describes a payment batch: default term, payment type, bank account and amount for its rows,
 * term and bank names for display, its status, stored count and total figures, and the payment and
 * failed rows.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A payment batch: its defaults, status and totals, its payments and the rows that failed.
    /// </summary>
    public class BatchPaymentSummaryModel
    {
        public int Id { get; set; }

        public string BatchName { get; set; } = string.Empty;

        public BatchPaymentSummaryStatusEnum Status { get; set; }

        public DateTime DateAdded { get; set; }

        public DateTime TransactionDate { get; set; }

        public int? DefaultTermId { get; set; }

        public string? TermName { get; set; }

        public int? DefaultPaymentTypeId { get; set; }

        public int? DefaultBankAccountId { get; set; }

        public string? BankAccountName { get; set; }

        public decimal? DefaultAmount { get; set; }

        public string? Description { get; set; }

        public string? ReferenceNumber { get; set; }

        /// <summary>
        /// TransactionCount, TransactionTotal and ExceptionCount are set fields, not derived from
        /// BatchPaymentDetails or BatchPaymentExceptions.
        /// </summary>
        public int TransactionCount { get; set; }

        public decimal TransactionTotal { get; set; }

        public int ExceptionCount { get; set; }

        /// <summary>
        /// Both lists start empty, so a new batch can take rows without a null check.
        /// </summary>
        public List<BatchPaymentDetailModel> BatchPaymentDetails { get; set; } = new();

        public List<BatchPaymentExceptionModel> BatchPaymentExceptions { get; set; } = new();
    }
}
