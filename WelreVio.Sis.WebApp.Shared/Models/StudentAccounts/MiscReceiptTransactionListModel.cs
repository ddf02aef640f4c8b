/*
 * Holds one miscellaneous receipt as a list row, carrying the transaction type, term, campus and
 * bank account as names instead of ids, so the row displays without further lookups.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A miscellaneous receipt as the list shows it.
    /// </summary>
    public class MiscReceiptTransactionListModel
    {
        public int Id { get; set; }

        public string? ReceiptNumber { get; set; }

        public DateTime TransactionDate { get; set; }

        public string? TransactionTypeName { get; set; }

        public string? Description { get; set; }

        public decimal Amount { get; set; }

        public string? TermName { get; set; }

        public string? CampusName { get; set; }

        public string? BankAccountName { get; set; }

        public string? Notes { get; set; }
    }
}
